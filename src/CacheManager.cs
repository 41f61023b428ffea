/*
 * Holds a team logo cache that loads each logo once and passes it to a callback on every request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 何度も使う画像を一度だけ読んで取っておく
/// </summary>
public class CacheManager : Singleton<CacheManager>
{
	/// <summary>チームロゴ（チームと大きさごとに取っておく）</summary>
	public class TeamLogoCache
	{
		private readonly Dictionary<string, Texture2D> m_logos = new Dictionary<string, Texture2D>();

		/// <summary>チームのロゴを読み、callback に渡す（コルーチン）</summary>
		public IEnumerator LoadLogo(int originalTeamId, int size, Action<Texture2D> callback)
		{
			// Team 3 at size 128 gives logo_03_128. The size is part of the key, so each size is
			// cached separately.
			string name = string.Format("logo_{0:D2}_{1}", originalTeamId, size);
			Texture2D logo;
			if (!m_logos.TryGetValue(name, out logo))
			{
				yield return null;
				logo = Resources.Load<Texture2D>("TeamLogo/" + name);
				if (logo == null)
				{
					// A missing resource becomes a blank size-by-size texture. That texture is
					// cached too, so later calls skip the load.
					logo = new Texture2D(size, size, TextureFormat.ARGB32, false);
					logo.name = name;
				}
				m_logos[name] = logo;
			}
			callback(logo);
		}
	}

	private readonly TeamLogoCache m_teamLogo = new TeamLogoCache();

	public TeamLogoCache TeamLogo
	{
		get { return m_teamLogo; }
	}
}
