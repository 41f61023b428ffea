/*
 * Records stored bundle paths in a static set shared by every loader instance, so a path loaded
 * through the downloader's temporary loader still passes CheckFile later. Load waits one frame,
 * records the path and returns an empty bundle. LocalLoad returns an empty bundle or null,
 * depending on whether the path is in that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドルを読む。
/// 取得したバンドルは端末に置いたものとして覚え、CheckFile で確かめて LocalLoad で読む。
/// （バンドルの中身は無く、Load で取り出せるものは無い）
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	/// <summary>端末に置いてあるバンドル</summary>
	private static readonly HashSet<string> s_localBundles = new HashSet<string>();

	/// <summary>バンドルを端末に置いたことにする</summary>
	public static void Store(string path)
	{
		s_localBundles.Add(path);
	}

	/// <summary>バンドルが端末に置いてあるか</summary>
	public bool CheckFile(string path)
	{
		return s_localBundles.Contains(path);
	}

	/// <summary>バンドルを取得して端末に置き、callback に渡す（コルーチン）</summary>
	public IEnumerator Load(string path, Action<AssetBundle> callback)
	{
		yield return null;
		Store(path);
		callback(new AssetBundle());
	}

	/// <summary>端末に置いたバンドルを読み、callback に渡す（置いていなければ null）</summary>
	public void LocalLoad(string path, Action<AssetBundle> callback)
	{
		callback(CheckFile(path) ? new AssetBundle() : null);
	}
}
