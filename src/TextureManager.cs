/*
 * Caches face textures in one static dictionary, keyed by a name built from the request's
 * parameters. Identical requests share one Texture2D until ClearFaceTextures destroys them all.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選手の顔画像。選手・チーム・描き方ごとに一枚作って取っておき、ClearFaceTextures でまとめて捨てる。
/// （顔は描かず、名前の付いた空のテクスチャを渡す）
/// </summary>
public static class TextureManager
{
	private static readonly Dictionary<string, Texture2D> s_faceTextures = new Dictionary<string, Texture2D>();

	/// <summary>シューズを履いた選手の顔画像</summary>
	public static Texture2D GetFaceTexture(int playerId, int teamId, int shoesImageId)
	{
		return GetTexture(string.Format("face_{0}_{1}_shoes{2}", playerId, teamId, shoesImageId), 128, 128);
	}

	/// <summary>選手の顔画像（ユニフォームの種類と描き方を選ぶ）</summary>
	public static Texture2D GetFaceTexturePlayer(int playerId, int teamId, bool isHome, bool isMono = false, bool isFlip = false, bool isShadow = false, int width = 128, int height = 128)
	{
		// Every parameter, size included, is part of the name, so one player at two sizes gets two
		// textures. For example, player 5, team 2, home, flipped, 64x64 becomes
		// face_5_2_home_flip_64x64.
		string name = string.Format("face_{0}_{1}_{2}{3}{4}{5}_{6}x{7}", playerId, teamId, isHome ? "home" : "away",
			isMono ? "_mono" : "", isFlip ? "_flip" : "", isShadow ? "_shadow" : "", width, height);
		return GetTexture(name, width, height);
	}

	/// <summary>取っておいた顔画像をすべて捨てる</summary>
	public static void ClearFaceTextures()
	{
		foreach (var texture in s_faceTextures.Values)
		{
			Object.Destroy(texture);
		}
		s_faceTextures.Clear();
	}

	private static Texture2D GetTexture(string name, int width, int height)
	{
		Texture2D texture;
		// The size applies only when a name is first seen; an existing texture is returned as it
		// is.
		if (!s_faceTextures.TryGetValue(name, out texture))
		{
			texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			texture.name = name;
			s_faceTextures.Add(name, texture);
		}
		return texture;
	}
}
