/*
 * Builds the match venue's look and drives its scoreboard displays. Initial parents the stadium
 * under a given object, stores the two team IDs, then starts separate coroutines that load the
 * court texture, both team logos and the advertisement scroll texture from asset bundles. Initial
 * returns before any of these loads finish. The court and both logo coroutines share one
 * AssetBundleLoader added by Initial, while the scroll load makes its own temporary one. The
 * remaining public methods are thin setters that forward scores, shot-clock and game-time seconds,
 * buzzer state and scroll speed to serialized scene objects, so those references must be assigned
 * in the Inspector.
 */
using UnityEngine;
using System.Collections;
using DataBase;

/// <summary>
/// 試合画面のスタジアムの変更を受け持つクラス
/// </summary>
public class Stadium : MonoBehaviour
{
    //コート
    [SerializeField]
    GameObject mCourtObject;

    //チームロゴ
    [SerializeField]
    private GameObject mOwnTeam = null;

    [SerializeField]
    private GameObject mOpponentTeam = null;

    //ショットクロック
    [SerializeField]
    GameObject[] mOwnTeamShotClock;
    [SerializeField]
    GameObject[] mOpponentTeamShotClock;

    //得点ボード
    [SerializeField]
    GameObject mObjectGoal;
    [SerializeField]
    GameObject mBuzzerLight;

    /// <summary>
    /// Receives the shot-clock seconds for both groups through SetShotClock.
    /// </summary>
    [SerializeField]
    private CAttackTimeAccess mAttackTimerAccess;

    /// <summary>
    /// Drives both team scores and the remaining game time on the score board.
    /// </summary>
    [SerializeField]
    private CGroupNumberAccess mGroupNumberAccess;
	
	/// <summary>
	/// The three scroll objects receive the same texture, offset reset and speed together, so they
	/// stay visually in step.
	/// </summary>
	[SerializeField]
	private GameObject mScrollTopObject;
	[SerializeField]
	private GameObject mScrollGroundObject;
	[SerializeField]
	private GameObject mScrollStandObject;
		
    // 動的アセットバンドル取得
    AssetBundleLoader mBundleLoader;

    private int mOwnOriginTeamId = 0;   // 自分のチームのチームID

    private int mOpponentOriginTeamId = 0;// 対戦相手のチームチームID

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parent">スタジアムをかまえるゲームオブジェクト</param>
    /// <param name="ownOriginTeamId">自分のチームのチームID</param>
    /// <param name="opponentOriginTeamId">対戦相手のチームID</param>
    /// <param name="useOpponentCourt">対戦相手のチームのコートを使うか</param>
    /// <param name="scrollId">表示させたいスクロール画像のID</param>
    public void Initial(
        GameObject parent,
        int ownOriginTeamId,
        int opponentOriginTeamId,
        bool useOpponentCourt = false,
        int scrollId = 1)
    {
        // A loader is added on every call, and the court and both logo coroutines below share this
        // one.
        mBundleLoader = this.gameObject.AddComponent<AssetBundleLoader>();

        // Parenting and then zeroing the local position and rotation puts the stadium exactly at
        // the parent's origin, aligned with the parent's axes.
        this.transform.parent = parent.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.identity;

        // The IDs are stored before any coroutine starts, because StartCoroutine runs each
        // coroutine up to its first yield at once, and the coroutines read these IDs to pick the
        // team record.
        mOwnOriginTeamId = ownOriginTeamId;
        mOpponentOriginTeamId = opponentOriginTeamId;

        // PvPの時は保管してあるコートテクスチャを張る
        if (PvScene.IsPvScene && PvScene.IsUsePvCourt)
        {
            // In the PvP case the court comes from a stored texture instead of an asset bundle.
            // When none is stored, the court keeps whatever texture the prefab already has.
            Texture pvCourtTexture = ResourceManager.Instance.LoadCourtForPv();
            if (pvCourtTexture != null)
            {
                mCourtObject.renderer.material.mainTexture = pvCourtTexture;
                // Frees assets that nothing references any more, such as a court texture left
                // unused by this swap.
                Resources.UnloadUnusedAssets();
            }
        }
        else
        {
            StartCoroutine(ChangeCourt(useOpponentCourt));         // 指定したIDに対応するコートを読み込み
        }

        // Logos and the scroll texture load in both branches. These coroutines run concurrently
        // and are not awaited, so callers must not expect the textures to be in place when Initial
        // returns.
        StartCoroutine(ChangeOwnTeamLogo(useOpponentCourt));   // 指定したIDに対応するロゴを読み込み
        StartCoroutine(ChangeOpponentTeamLogo(useOpponentCourt));   // 指定したIDに対応するロゴを読み込み
        // The int is cast straight to the enum, and LoadScrollTexture formats it back into a file
        // name.
        StartCoroutine(LoadScrollTexture((Scroll.TEXTURE_ID)scrollId));
    }

    /// <summary>
    /// コートのマテリアルを指定IDの物に変更する
    /// </summary>
    /// <param name="useOpponentCourt">対戦相手のチームのコートを使うか</param>
    private IEnumerator ChangeCourt(bool useOpponentCourt = false)
    {
        // チームIDをもとにアセットバンドル名を作る
        int teamId = (useOpponentCourt) ? mOpponentOriginTeamId : mOwnOriginTeamId;

        // If no team record exists for the ID, the coroutine ends at once and the court keeps its
        // current texture.
        if (DataBase.OriginalTeams.Get(teamId) != null)
        {
            // The bundle path is the team's court_folder under 3DAssets/Court/, and the texture
            // inside it is named court_id plus .png.
            string path = "3DAssets/Court/" + OriginalTeams.Get(teamId).court_folder;

            // Waits for the loader to finish. All texture handling happens in the callback, which
            // receives the loaded bundle.
            yield return StartCoroutine(mBundleLoader.Load(path, (bundle) =>
            {
                // Any exception inside the callback is only logged as a warning, so a failed load
                // leaves the court unchanged and the coroutine still completes.
                try
                {
                    Texture courtTexture = bundle.Load(OriginalTeams.Get(teamId).court_id + ".png") as Texture2D;
                    if (courtTexture != null)
                    {
                        // Reading renderer.material gives this renderer its own material instance,
                        // so the change does not touch a shared material asset that other objects
                        // may use.
                        Material material = mCourtObject.renderer.material;
                        if (material != null)
                        {
                            material.mainTexture = courtTexture;
                        }
                        else
                        {
                            Debug.LogError("shardMaterial is Null!!!");
                        }
                        material = null;
                        Resources.UnloadUnusedAssets();
                    }
                    else
                    {
                        Debug.LogWarning("Texture is Null!!!");
                    }
                    // Unload(false) releases the bundle but keeps assets already loaded from it,
                    // so the texture just assigned stays valid.
                    bundle.Unload(false);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e);
                }
            }));
        }
    }

    // 自分のチームのロゴを生成する
    private IEnumerator ChangeOwnTeamLogo(bool useOpponentCourt = false)
    {
        // チームIDをもとにアセットバンドル名を作る
        int teamId = mOwnOriginTeamId;
        // Both logo coroutines read the logo from the same bundle folder as the court, using
        // logo_id instead of court_id.
        if (DataBase.OriginalTeams.Get(teamId) != null)
        {
            string path = "3DAssets/Court/" + OriginalTeams.Get(teamId).court_folder;

            yield return StartCoroutine(mBundleLoader.Load(path, (bundle) =>
            {
                try
                {
                    Texture logoTexture = bundle.Load(OriginalTeams.Get(teamId).logo_id + ".png") as Texture2D;
                    if (logoTexture != null)
                    {
                        Material material = null;
                        // With useOpponentCourt the sides swap, and the own team's logo goes on
                        // the opponent logo object. Example: StadiumManager passes its court team
                        // as own and its own team as opponent with true, so its own team's logo
                        // ends up on mOwnTeam.
                        if (!useOpponentCourt)
                        {
                            material = mOwnTeam.renderer.material;
                        }
                        else
                        {
                            material = mOpponentTeam.renderer.material;
                        }
                        if (material != null)
                        {
                            material.mainTexture = logoTexture;
                        }
                        else
                        {
                            Debug.LogError("shardMaterial is Null!!!");
                        }
                        material = null;
                        // Run after each assignment so that a logo texture left unreferenced by
                        // the swap can be freed.
                        Resources.UnloadUnusedAssets();
                    }
                    else
                    {
                        Debug.LogWarning("Texture is Null!!!");
                    }
                    bundle.Unload(false);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e);
                }
            }));
        }
    }

    // 敵のチームのロゴを生成する
    private IEnumerator ChangeOpponentTeamLogo(bool useOpponentCourt = false)
    {
        // チームIDをもとにアセットバンドル名を作る
        int teamId = mOpponentOriginTeamId;
        if (DataBase.OriginalTeams.Get(teamId) != null)
        {
            string path = "3DAssets/Court/" + OriginalTeams.Get(teamId).court_folder;

            yield return StartCoroutine(mBundleLoader.Load(path, (bundle) =>
            {
                try
                {
                    Texture logoTexture = bundle.Load(OriginalTeams.Get(teamId).logo_id + ".png") as Texture2D;
                    if (logoTexture != null)
                    {
                        Material material = null;
                        // Mirrors the own-team logo choice: the logo normally goes on the opponent
                        // object and moves to mOwnTeam when useOpponentCourt is true.
                        if (!useOpponentCourt)
                        {
                            material = mOpponentTeam.renderer.material;
                        }
                        else
                        {
                            material = mOwnTeam.renderer.material;
                        }
                        if (material != null)
                        {
                            material.mainTexture = logoTexture;
                        }
                        else
                        {
                            Debug.LogError("shardMaterial is Null!!!");
                        }
                        material = null;
                        Resources.UnloadUnusedAssets();
                    }
                    else
                    {
                        Debug.LogWarning("Texture is Null!!!");
                    }
                    bundle.Unload(false);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e);
                }
            }));
        }
    }

    //ゴールオブジェクトを取得
    public GameObject GetGoalObject()
    {
        return mObjectGoal;
    }

    //自チームが左だったらゴールが右側に来るので逆に表示してくれる
    public void SetReverseGoalObject()
    {
        // Sets an absolute 180-degree turn about Y rather than toggling, so repeated calls leave
        // the board reversed. Nothing in this class turns it back.
        mObjectGoal.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
    }

    //スコアーランプのON OFFを切り替える
    public void SetActiveBuzzerRight(bool active)
    {
        // Switches the whole buzzer light object, and IsOnBuzzerLight reads back the same flag.
        mBuzzerLight.SetActive(active);
    }

    //ランプがついているかどうか
    public bool IsOnBuzzerLight()
    {
        // activeSelf reports only this object's own flag, so it can be true while an inactive
        // parent still hides the light.
        return mBuzzerLight.activeSelf;
    }

    //スコアを渡すとボードが切り替わる
    public void UpdateScore(int ownScore, int opponentScore)
    {
        // Group A shows the own score and group B shows the opponent's.
        mGroupNumberAccess.changeScoreTime(ESCORETIME_TYPE.AGROUP, ownScore, 0);
        mGroupNumberAccess.changeScoreTime(ESCORETIME_TYPE.BGROUP, opponentScore, 0);
    }

    /// <summary>
    /// ショットクロックを設定
    /// </summary>
    /// <param name="seconds">秒数</param>
    public void SetShotClock(float seconds)
    {
        // Both groups get the same seconds, so the two shot-clock displays show the same value
        // after each call.
        mAttackTimerAccess.changeScoreTime(ESCORETIME_TYPE.AGROUP, seconds);
        mAttackTimerAccess.changeScoreTime(ESCORETIME_TYPE.BGROUP, seconds);
    }

    /// <summary>
    /// 経過時間管理ボードにメモリを更新
    /// </summary>
    /// <param name="seconds">秒数</param>
    public void SetLeftGameTime(float seconds)
    {
        mGroupNumberAccess.changeScoreTime(ESCORETIME_TYPE.TIMER, 0, seconds);
    }

    /// <summary>
    /// 広告画像のスクロールスピードを調整する関数
    /// </summary>
    /// <param name="speed">スクロールのX方向の速さ（符号で向きが変わる）</param>
	public void ChangeAdvertisementScrollSpeed(float speed)
	{
		// Each scroll object must carry a CMateriaAnimation component. Otherwise GetComponent
		// returns null and the call throws.
		mScrollTopObject.GetComponent<CMateriaAnimation>().ChangeXSpeed(speed);
		mScrollGroundObject.GetComponent<CMateriaAnimation>().ChangeXSpeed(speed);
		mScrollStandObject.GetComponent<CMateriaAnimation>().ChangeXSpeed(speed);
	}

    /// <summary>
    /// ショットクロックの表示のON・OFF
    /// </summary>
    public void SetActiveShotClock(bool active)
    {
        // Toggles every object in both arrays together. An empty array contributes nothing.
        for (var i = 0; i < mOwnTeamShotClock.Length; ++i)
        {
            mOwnTeamShotClock[i].SetActive(active);
        }
        for (var i = 0; i < mOpponentTeamShotClock.Length; ++i)
        {
            mOpponentTeamShotClock[i].SetActive(active);
        }
    }

    /// <summary>
    /// バトル会場のスクロールオブジェクトのテクスチャを切り替える
    /// </summary>
    public void ChangeScrollTexture(Texture tex)
    {
        mScrollTopObject.renderer.material.mainTexture = tex;
        mScrollGroundObject.renderer.material.mainTexture = tex;
        mScrollStandObject.renderer.material.mainTexture = tex;

        // 異なる画像同士で座標をあわせる
        mScrollTopObject.renderer.material.mainTextureOffset = Vector2.zero;
        mScrollGroundObject.renderer.material.mainTextureOffset = Vector2.zero;
        mScrollStandObject.renderer.material.mainTextureOffset = Vector2.zero;
    }

    /// <summary>
    /// バトル会場のスクロールオブジェクトのテクスチャを読み込んで切り替える
    /// </summary>
    private IEnumerator LoadScrollTexture(Scroll.TEXTURE_ID textureId)
    {
        // A temporary object hosts a separate loader, so the scroll load does not share
        // mBundleLoader with the court and logo loads. The object is destroyed once the load
        // coroutine finishes.
        GameObject assetLoader = new GameObject();
        AssetBundleLoader loader = assetLoader.AddComponent<AssetBundleLoader>();

        string path = "2DAssets/Stadium/Scroll";

        yield return StartCoroutine(loader.Load(path, (bundle) =>
        {
            try
            {
                // D2 pads the ID to two digits: ID 1 gives bg_scroll_01.png, and ID 12 gives
                // bg_scroll_12.png.
                string textureName = string.Format("bg_scroll_{0:D2}.png", (int)textureId);
                Texture texture = bundle.Load(textureName) as Texture2D;
                ChangeScrollTexture(texture);
                Resources.UnloadUnusedAssets();

                bundle.Unload(false);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e);
            }
        }));
        // DestroyImmediate removes the temporary loader object right away instead of at the end of
        // the frame.
        DestroyImmediate(assetLoader);
        Resources.UnloadUnusedAssets();
    }
}
