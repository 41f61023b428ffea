/*
 * Fetches the bundle list CSV and walks its lines in order, loading each first-column path the
 * loader does not already report as stored. Pause and Resume flip a flag that is checked before
 * each line, so a load already in progress finishes before the pause takes hold.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// アセットバンドルの一覧（android_assetbundles.csv、各行の最初の列がバンドルのパス）を取得し、
/// 端末に無いバンドルを裏で順に取得する。Pause の間は止まる。
/// </summary>
public class AssetBundleDownloader : MonoBehaviour
{
	private bool m_isPaused;

	/// <summary>取得を始める</summary>
	public void Setup()
	{
		StartCoroutine(Download());
	}

	/// <summary>取得を止める</summary>
	public void Pause()
	{
		m_isPaused = true;
	}

	/// <summary>取得を再開する</summary>
	public void Resume()
	{
		m_isPaused = false;
	}

	private IEnumerator Download()
	{
		var www = new WWW(Network.AssetBundle.UrlCsv);
		while (!www.isDone)
		{
			yield return null;
		}
		if (www.error != null)
		{
			Debug.LogWarning("アセットバンドル一覧の取得に失敗: " + www.error);
			yield break;
		}
		var loader = gameObject.AddComponent<AssetBundleLoader>();
		foreach (string line in www.text.Split('\n'))
		{
			// Trim removes a trailing carriage return; blank lines give an empty path and are
			// skipped below.
			string path = line.Split(',')[0].Trim();
			while (m_isPaused)
			{
				yield return null;
			}
			if (path.Length > 0 && !loader.CheckFile(path))
			{
				yield return StartCoroutine(loader.Load(path, bundle => { }));
			}
		}
		Destroy(loader);
	}
}
