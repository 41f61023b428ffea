/*
 * Loads one PNG texture by name from the "2DAssets/Arena" asset bundle and passes it to the
 * callback, or passes null when the bundle fails to load or lacks the file. A null callback
 * returns without loading. One shared loader object is created on first use and destroyed once
 * loadCount falls back to zero, so overlapping calls share it.
 */
using System;
using UnityEngine;


public static class ArenaImageLoader
{
	public static void LoadImage(string imageName, Action<Texture2D> assignFunction)
	{
		if (null == assignFunction)
		{
			return;
		}

		if (null == loader)
		{
			loader = new GameObject("ArenaImageLoader").AddComponent<AssetBundleLoader>();
		}

		++loadCount;
		loader.StartCoroutine(loader.Load("2DAssets/Arena", delegate (AssetBundle bundle)
		{
			if (null != bundle)
			{
				Texture2D texture2D = null;
				if (bundle.Contains(imageName + ".png"))
				{
					var tmp = bundle.Load(imageName + ".png", typeof(Texture2D));
					texture2D = (tmp as Texture2D);
				}
				assignFunction(texture2D);
				bundle.Unload(false);
			}
			else
			{
				assignFunction(null);
			}

			if (--loadCount == 0)
			{
				UnityEngine.Object.DestroyImmediate(loader.gameObject);
				loader = null;
			}
		}));
	}

	private static int loadCount;

	private static AssetBundleLoader loader = null;
}
