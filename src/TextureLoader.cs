/*
 * Puts a texture on a UITexture when the object starts. It tries a local asset bundle first, then
 * Resources, then a bundle load. A temporary AssetBundleLoader component does the bundle work and
 * is destroyed once a texture is applied or the load ends. Nothing happens unless the component,
 * bundle path and texture name are all set.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 指定した場所からテクスチャをダウンロードして適用する
/// </summary>
public class TextureLoader : MonoBehaviour
{
	#region member

	/// <summary>
	/// 対象テクスチャのuiコンポーネント
	/// </summary>
	[SerializeField]
	private UITexture textureComponent;

	/// <summary>
	/// アセットバンドルのファイルパス
	/// </summary>
	[SerializeField]
	private string assetBundlePath;

	/// <summary>
	/// アセットバンドル内テクスチャ名
	/// </summary>
	[SerializeField]
	private string textureName;

	#endregion


	#region function

	/// <summary>
	/// 起動時処理
	/// </summary>
	void Awake()
	{
		if (textureComponent == null)
		{
			// テクスチャコンポーネントが未設定の場合はスクリプトの付いているオブジェクトのコンポーネントを取得
			textureComponent = GetComponent<UITexture>();
		}
	}

	/// <summary>
	/// 1Frame目前処理
	/// </summary>
	void Start()
	{
		LoadTexture();
	}

	/// <summary>
	/// テクスチャ適用
	/// </summary>
	private void LoadTexture()
	{
		if (textureComponent != null && !string.IsNullOrEmpty(assetBundlePath) && !string.IsNullOrEmpty(textureName))
		{
			AssetBundleLoader downloader = gameObject.AddComponent<AssetBundleLoader>();
			if (downloader.CheckFile(assetBundlePath))
			{
				downloader.LocalLoad(assetBundlePath, (bundle) =>
				{
					UpdateTexture(bundle);
					Destroy(downloader);
				});
			}
			else
			{
				// The Resources path is the fixed folder, then the bundle path, then the texture
				// name, with no file extension.
				string tmpPath = Path.Combine("AssetBundlesLocalization/CTHK", assetBundlePath);
				tmpPath = Path.Combine(tmpPath, textureName);

				Texture tmpTexture = Resources.Load<Texture>(tmpPath);
				if (tmpTexture)
				{
					UpdateTexture(tmpTexture);
					Destroy(downloader);
				}
				else
				{
					StartCoroutine(downloader.Load(assetBundlePath, (bundle) =>
					{
						// Only this callback checks for a null bundle, and a failed load still
						// destroys the loader.
						if (bundle != null)
						{
							UpdateTexture(bundle);
						}
						Destroy(downloader);
					}));
				}
				
			}

		}
	}

	/// <summary>
	/// アセットバンドル内テクスチャを適用
	/// </summary>
	/// <param name="bundle">アセットバンドル</param>
	private void UpdateTexture(AssetBundle bundle)
	{
		Texture texture = bundle.Load(textureName + ".png") as Texture;
		UpdateTexture(texture);

		// Passing false frees the bundle but keeps the texture already loaded from it.
		bundle.Unload(false);
	}

	/// <summary>
	/// テクスチャを適用
	/// </summary>
	/// <param name="texture">適用テクスチャ</param>
	private void UpdateTexture(Texture texture)
	{
		Transform trans = textureComponent.transform;
		Vector3 scale = trans.localScale;

		textureComponent.mainTexture = texture;
		textureComponent.MakePixelPerfect();

		// Writing back the saved scale leaves the local scale as it was before the call.
		trans.localScale = scale;
	}

	#endregion
}
