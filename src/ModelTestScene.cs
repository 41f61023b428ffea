/*
 * Test scene that starts the game state, waits until GameStateManager reports it is in game, and
 * then spawns ten player models at random positions. Before each spawn an AssetBundleLoader checks
 * the head, body, uniform texture and shadow bundles. It downloads any that are missing and
 * unloads each bundle right after its download. Player ids come from the playerId table indexed by
 * the static counter mNum, and the uniform comes from the static mUniId and mUniNum.
 */
using UnityEngine;
using System.Collections;
using GameDecisions;
//ゲーム用
using DataBase;
using PlayerDataUtility = global::PlayerDataUtility;
using UserPlayerData = Network.UserPlayerData;
using System.Collections.Generic;
using Network;
using AssetBundle = UnityEngine.AssetBundle;

public class ModelTestScene : MonoBehaviour
{
    /// <summary>
    /// mNum is static, so it keeps its value across reloads of this scene; Start resets it before
    /// indexing playerId.
    /// </summary>
    static int mNum = 0;

    public GameObject[] mPlayers = new GameObject[10];
    /// <summary>
    /// Ten entries, one per spawned model, read through mNum in Start.
    /// </summary>
    int[] playerId = {
        63,	63,	63,	63,	63,
        63,	63,	63,	63,	63
    };

	void Awake()
	{
		// Awake runs before Start, so the game is already started when WaitingForData begins
		// polling IsInGame.
		Singleton<GameStateManager>.Instance.StartGame();
	}

    static string mUniNum = "0";

    static int mUniId = 13;

	IEnumerator Start()
	{
		GameObject asset = new GameObject();
		asset.AddComponent<AssetBundleLoader>();
		AssetBundleLoader loader = asset.GetComponent<AssetBundleLoader>();

		DebugManager.GetInstance();

        // Everything below waits for the in-game state, so no bundle is checked or model spawned
        // before it.
        yield return StartCoroutine(WaitingForData());

        mNum = 0;

        for (int i = 0; i < 10; i++)
        {
            if (!loader.CheckFile("3DAssets/Head/" + CT_ModelManager.GetHeadName(playerId[mNum])))
            {
                yield return StartCoroutine(
                    loader.Load("3DAssets/Head/" + CT_ModelManager.GetHeadName(playerId[mNum]),
                    (AssetBundle bundle) =>
                    {
                        Debug.Log("Head is DownLoad");
                        // Unload(false) releases the bundle but keeps any assets already loaded
                        // from it; the callback only confirms the download.
                        bundle.Unload(false);
                    }
                    ));
            }
            if (!loader.CheckFile("3DAssets/Body"))
            {
                yield return StartCoroutine(
                    loader.Load("3DAssets/Body",
                    (AssetBundle bundle) =>
                    {
                        Debug.Log("Body is DownLoad");
                        bundle.Unload(false);
                    }
                    ));
            }
            if (!loader.CheckFile("3DAssets/UniformTexture/" + CT_ModelManager.GetUniFileName(mUniId, true)))
            {
                yield return StartCoroutine(
                    loader.Load("3DAssets/UniformTexture/" + CT_ModelManager.GetUniTextureFileName(mUniId, true),
                    (AssetBundle bundle) =>
                    {
                        Debug.Log("Uniform is DownLoad");
                        bundle.Unload(false);
                    }
                    ));
            }
            if (!loader.CheckFile("3DAssets/Shadow"))
            {
                yield return StartCoroutine(
                    loader.Load("3DAssets/Shadow",
                    (AssetBundle bundle) =>
                    {
                        Debug.Log("Shadow is DownLoad");
                        bundle.Unload(false);
                    }
                    ));
            }
            // The last argument is passed as true for every model spawned here.
            mPlayers[i] =
                CT_ModelManager.GeneratePlayer(
                    playerId[mNum],
                    mUniId,
                    mUniNum,
                    true);
            // Random.Range with int arguments excludes the upper bound, so x falls in -4..3 and z
            // in -5..-1.
            mPlayers[i].transform.localPosition =
                new Vector3(
                    Random.Range(-4, 4),
                    0f,
                    Random.Range(-5, 0)
                    );
            // mNum and the loop index i advance together from zero, so model i uses playerId[i].
            mNum++;
        }

        Debug.Log("Start is End");
	}

    void Update()
    {
    }

    private IEnumerator WaitingForData()
    {
        // Polls once per frame; if IsInGame never becomes true, Start never gets past its first
        // yield.
        while (!Singleton<GameStateManager>.Instance.IsInGame)
        {
            yield return null;
        }

        yield return true;
	}
}
