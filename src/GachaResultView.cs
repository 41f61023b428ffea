/*
 * Lists all gacha results and, when a player entry is chosen, slides in a detail panel for it.
 * Back closes an open detail panel first; otherwise it fades out and returns to the gacha view.
 */
using DataBase;
using Jobs2;
using Network;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GachaResultView : MatchViewBase
{
    [SerializeField]
    DraftResultList result;
    [SerializeField]
    UIPanel panel;

    [SerializeField]
    GameObject listParent;

    [SerializeField]
    GameObject background;

    [SerializeField]
    GameObject detailPrefab;

    [SerializeField]
    PlayerDetail detail;
    TweenPosition detailTween;

    /// <summary>
    /// Falls back to a new empty list when the scene has none.
    /// </summary>
    public System.Collections.Generic.List<UserGetTargetData> UserGetTargets { get { return scene.UserGetTargets ?? new System.Collections.Generic.List<UserGetTargetData>(); } }

    /// <summary>
    /// The list calls back into ShowPlayerDatail with an entry index and into Back.
    /// </summary>
    public override IEnumerator Setup()
    {
        Singleton<GrandMenuManager>.Instance.SetAllActive(false);
        if (detail != null) detail.gameObject.SetActive(false);
        result.SetupData(UserGetTargets, ShowPlayerDatail, Back);

        yield return 0;
        //結果出力..
        result.Open(scene.SelectGacha.name_key, true);
        yield return 0;
    }

    /// <summary>
    /// Creates the detail panel from the prefab on first use. The NEW icon shows when the player is
    /// absent from the user's previous player list.
    /// </summary>
    void ShowPlayerDatail(int _index)
    {
        PlayerData player = PlayerData.Get(UserGetTargets[_index].player_id);

        if (detail == null)
        {
            var obj = Instantiate(detailPrefab) as GameObject;
            obj.transform.parent = this.gameObject.transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            detail = obj.GetComponent<PlayerDetail>();
        }
        if (detail != null)
        {
            detail.gameObject.SetActive(true);
            detail.NewIconActive = !Singleton<GameStateManager>.Instance.UserPlayers.PrevValue.Any(n => n.player_id == player.player_id);

            // The tween is built once; the second from assignment replaces the first, so the panel
            // slides in from the panel's right edge to x 0.
            if (detailTween == null)
            {
                detailTween = detail.gameObject.AddComponent<TweenPosition>();
                detailTween.from = new Vector3(0, 190, 0);
                detailTween.enabled = false;

                detailTween.from = new Vector3(panel.GetViewSize().x, 0);
                detailTween.to = new Vector3(0, transform.localPosition.y);
                detailTween.duration = 0.35f;
                detailTween.style = UITweener.Style.Once;
                detailTween.SetOnFinished(() =>
                {
                    detailTween.gameObject.transform.localPosition = detailTween.to;
                });
            }
            Singleton<GrandMenuManager>.Instance.SetAllActive(true);
            listParent.SetActive(false);
            background.SetActive(false);
            detailTween.ResetToBeginning();

            // A temporary player record with the result's level and zero exp feeds the detail
            // view.
            UserPlayerData userPlayerData = new UserPlayerData();
            userPlayerData.CopyFrom(player);
            userPlayerData.level = UserGetTargets[_index].level;
            userPlayerData.exp = 0;

            StartCoroutine(SetupDetail(userPlayerData));
        }
    }

    /// <summary>
    /// Waits for the detail to finish building and one more frame, then slides it in.
    /// </summary>
    IEnumerator SetupDetail(UserPlayerData _userPlayerData)
    {
        yield return StartCoroutine(detail.Init((int)panel.GetViewSize().x, null, _userPlayerData, true, true, 0, null, null));
        yield return 0;
        detailTween.PlayForward();
    }

    public override void Back()
    {
        //選手詳細が開いていたら閉じるだけで押して処理を止める。
        if (detail != null && detail.gameObject.activeSelf)
        {
            // Ignores Back until the detail panel has finished building.
            if (!detail.IsCreateEnd) return;

            detail.Reset();
            Singleton<FadeManager>.Instance.FadeOut(0.3f, () => {
                detail.gameObject.SetActive(false);
                listParent.SetActive(true);
                background.SetActive(true);
                Singleton<GrandMenuManager>.Instance.SetAllActive(false);
                Singleton<FadeManager>.Instance.FadeIn(0.3f);
            });
            return;
        }
        Singleton<FadeManager>.Instance.FadeOut(0.3f, ()=> 
        {
            Singleton<GrandMenuManager>.Instance.SetAllActive(true);
            scene.PrevView<GachaView>();
            scene.StartCoroutine(BackFadeIn());
        });
    }

    /// <summary>
    /// Started on the scene because this object becomes inactive; it fades in once that has
    /// happened.
    /// </summary>
    public IEnumerator BackFadeIn()
    {
        while (this.gameObject.activeSelf)
        {
            yield return 0;
        }
        Singleton<FadeManager>.Instance.FadeIn(0.3f);
    }
}
