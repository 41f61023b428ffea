/*
 * Rotates loading images taken from a downloadable asset bundle, falling back to a local sprite.
 * LoadBundle creates a loader and, if the loading screen is showing, downloads the bundle when it
 * is absent; meanwhile FixedUpdate polls CheckBundle, which loads the bundle once it exists on the
 * device. Either path fills a dictionary of up to four textures keyed 0 to 3, frees the bundle and
 * the loader, and sets m_isLoadEnd. After that FixedUpdate swaps the displayed texture every
 * TextureChangeTime seconds, and Kill, also run on destroy, releases the textures and the loader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//--------------------------------------------------------------------------------
// タイトルローディング画像表示
//--------------------------------------------------------------------------------
public class TitleLoading : MonoBehaviour
{

    //--------------------------------------------------
    // Inspector
    //--------------------------------------------------
    [SerializeField, Header("アセットバンドルから読み込んだローディング画像")]
    private UITexture AssetBundleLoadTex;             //!< アセットバンドルから読み込んだローディング画像
    [SerializeField, Header("ローカルで設定したローディング画像")]
    private UISprite LocalLoadTex;                    //!< ローカルのローディング画像


    // メンバ
    private float time;                               //!< 時間
    private AssetBundleLoader assetLoader;            //!< アセットローダー


    [SerializeField, Header("画像の切り替え時間")]
    private float TextureChangeTime = 2;             // 画像の切り替え時間

    private Dictionary<int, Texture> m_loadingTextureDictionary = new Dictionary<int, Texture>(); //!< ローディング画像
    /// <summary>
    /// One past the dictionary key to show next; it starts at 1 so key 0 comes first.
    /// </summary>
    private int AssetBundleCnt = 1;                                                               //!< アセットバンドル読み込み用カウント
    private bool m_isLoadEnd;                                                                     //!< ロード終了判定
    private bool m_isRun;                                                                         //!< 実行判定

    /// <summary>
    /// 画像読み込み
    /// </summary>
    public void LoadBundle()
    {
        // The loader is added at runtime and destroyed later by whichever load path finishes, or
        // by Kill.
        assetLoader = gameObject.AddComponent<AssetBundleLoader>();
        // The download starts only while the loading screen is drawing; otherwise only
        // CheckBundle's local check can complete the load.
        if (LoadingManager.IsDrawing)
        {
            StartCoroutine(FirstCheckBundle());
        }

        // FixedUpdate does nothing until this flag is set.
        m_isRun = true;
    }

    /// <summary>
    /// 破棄時Kill
    /// </summary>
    void OnDestroy()
    {
        Kill();
    }

    /// <summary>
    /// 消去時処理
    /// </summary>
    public void Kill()
    {
        Debug.Log("Call Kill");

        // Textureの削除
        AssetBundleLoadTex.mainTexture = null;
        if (m_loadingTextureDictionary != null)
        {
            Dictionary<int, Texture>.KeyCollection keyColl = m_loadingTextureDictionary.Keys;
            int[] key = new int[keyColl.Count];

            if (m_loadingTextureDictionary.Count > 0)
            {
                keyColl.CopyTo(key, 0);

                // Keys are copied out first so that assigning values does not disturb enumeration
                // of the key collection.
                for (int cnt = 0; cnt < m_loadingTextureDictionary.Count; cnt++)
                {
                    if (m_loadingTextureDictionary.ContainsKey(key[cnt]))
                    {
                        m_loadingTextureDictionary[key[cnt]] = null;
                    }
                }
            }

            m_loadingTextureDictionary.Clear();
            m_loadingTextureDictionary = null;
        }
        // Dropping the references first lets UnloadUnusedAssets release the textures, as far as
        // nothing else still refers to them.
        Resources.UnloadUnusedAssets();

        // アセットLoader
        Destroy(assetLoader);
        assetLoader = null;
    }

    //! 更新
    void FixedUpdate()
    {
        if (!m_isRun)
        {
            return;
        }

        // Inside FixedUpdate, Unity returns the fixed time step for Time.deltaTime, so time
        // advances once per fixed step.
        time += Time.deltaTime;

        // アセットバンドルを読み込み済みなのかチェック
        if (!m_isLoadEnd)
        {
            // Polled every fixed step until a load path sets m_isLoadEnd; that flag has to be set
            // together with destroying the loader, since CheckBundle uses assetLoader.
            CheckBundle();
        }

        // 画像を切り替える
        // DLの画像があるなら切り替え
        if (time > TextureChangeTime)
        {
            time = 0;
            if (AssetBundleLoadTex.gameObject.activeSelf && m_isLoadEnd)
            {
                // A missing key, e.g. keys 0 and 2 loaded with the counter at 2 asking for key 1,
                // falls back to the local sprite; with the bundle texture now inactive, later
                // ticks skip the rotation.
                if (!m_loadingTextureDictionary.ContainsKey(AssetBundleCnt - 1))
                {
                    LocalLoadTex.gameObject.SetActive(true);
                    AssetBundleLoadTex.gameObject.SetActive(false);
                    // Setting time past the threshold makes the very next step enter this branch
                    // again.
                    time = TextureChangeTime + 0.1f;
                    return;
                }
                else
                {
                    AssetBundleLoadTex.alpha = 1;
                    LocalLoadTex.gameObject.SetActive(false);
                    AssetBundleLoadTex.mainTexture = m_loadingTextureDictionary[AssetBundleCnt - 1];
                    AssetBundleCnt++;

                    // Wraps after the last entry, e.g. with four textures the counter runs 1 to 4
                    // showing keys 0 to 3, then 5 exceeds the count and resets to 1.
                    if (m_loadingTextureDictionary.Count < AssetBundleCnt) { AssetBundleCnt = 1; }
                }

                Debug.Log("<color=lime>AssetBundleCnt = " + AssetBundleCnt + "</color>");
            }
        }
    }

    //! ローディング画像を読み込む
    IEnumerator FirstCheckBundle()
    {
        string path = "2DAssets/Loading";
        // まだアセットバンドルが無いなら
        if (!assetLoader.CheckFile(path))
        {
            // アセットダウンロード
            yield return StartCoroutine(assetLoader.Load(path, (bundle) =>
            {
                // A failed download leaves m_isLoadEnd false, so CheckBundle keeps polling.
                if (bundle == null)
                {
                    return;
                }

                AssetBundleLoadTex.gameObject.SetActive(true);
                AssetBundleLoadTex.mainTexture = null;

                for (int cnt = 0; cnt < 4; cnt++)
                {
                    // Names run from loading_01.png to loading_04.png since the format pads to two
                    // digits; missing files are skipped, which leaves gaps in the keys.
                    var tex = bundle.Load("loading_" + (cnt + 1).ToString("00") + ".png") as Texture;
                    if (tex != null && !m_loadingTextureDictionary.ContainsKey(cnt))
                    {
                        m_loadingTextureDictionary.Add(cnt, tex);
                    }
                }

                if (m_loadingTextureDictionary == null)
                {
                    return;
                }
                // On this path the first image shows at once; the local path hides it with alpha 0
                // until the first rotation.
                AssetBundleLoadTex.mainTexture = m_loadingTextureDictionary.ContainsKey(0) ? m_loadingTextureDictionary[0] : null;
                // アセットバンドルを削除する用
                bundle.Unload(false);

                // After Unload(false) frees the bundle while keeping the loaded textures, the
                // loader is destroyed and the load marked done.
                Destroy(assetLoader);
                assetLoader = null;

                m_isLoadEnd = true;
            }));
        }
    }

    //! アセットバンドルがあるならセットする
    void CheckBundle()
    {
        string path = "2DAssets/Loading";
        // Only a bundle already on the device is loaded here; the ContainsKey checks keep a second
        // fill from adding duplicate keys.
        if (assetLoader.CheckFile(path))
        {
            // 画像を設定
            assetLoader.LocalLoad(path, (bundle) =>
            {
                AssetBundleLoadTex.gameObject.SetActive(true);
                AssetBundleLoadTex.mainTexture = null;

                // 辞書に格納
                for (int cnt = 0; cnt < 4; cnt++)
                {
                    var tex = bundle.Load("loading_" + (cnt + 1).ToString("00") + ".png") as Texture;
                    if (tex != null && !m_loadingTextureDictionary.ContainsKey(cnt))
                    {
                        m_loadingTextureDictionary.Add(cnt, tex);
                    }
                }

                if (m_loadingTextureDictionary == null)
                {
                    return;
                }
                AssetBundleLoadTex.mainTexture = m_loadingTextureDictionary.ContainsKey(0) ? m_loadingTextureDictionary[0] : null;

                // Alpha 0 hides the first image until FixedUpdate's first switch sets alpha back
                // to 1.
                AssetBundleLoadTex.alpha = 0;
                // アセットバンドルを削除する用
                bundle.Unload(false);

                Destroy(assetLoader);
                assetLoader = null;

                m_isLoadEnd = true;
            });
        }
    }
}
