/*
 * Shows a sliding, fading window listing a player's personal skills, followed by a slot for the
 * skill granted by the equipped shoes. Open toggles per player: asking again for the player
 * already shown closes the window instead. Opening and closing each restart NGUI alpha and
 * position tweens between positions captured in Awake, while TweenStatus tracks which animation
 * runs and IsOpen reports OpenFlag. OnClose runs the caller's back action and animates out,
 * whereas Close hides the window at once without it.
 */
using UnityEngine;
using System;

using Network;
using DataBase;

public class PlayerEquipSkillWindow : MonoBehaviour {

    /// <summary>
    /// Only OpenAnim blocks a new Open; a close animation can be cut short by opening again.
    /// </summary>
    public enum TweenState
    {
        Normal,
        OpenAnim,
        CloseAnim,
    }

	[SerializeField,Header("透過アニメーション")]
    private TweenAlpha TwAlpha;

    [SerializeField,Header("表示アニメーション")]
    private TweenPosition TwPos;

    [SerializeField, Header("スキルのタイトル")]
    private UILabel SkillTitle;

    [SerializeField, Header("所持スキル")]
    private UILabel[] SkillArray;

    [SerializeField, Header("スクリーンボタンのGameObject")]
    private GameObject ScreenButtonObject;

    public bool IsOpen
    {
        get
        {
            return OpenFlag;
        }
    }

    private System.Action BackAction;
    private int SelectUserPlayerId;
    /// <summary>
    /// Number of fixed skill labels filled from skill_id1 to skill_id3; the shoe skill goes into
    /// the label at this index.
    /// </summary>
    private int PlayerSkillCount = 3;
    private bool OpenFlag = false;
    private bool InIsUser;
    private TweenState TweenStatus = TweenState.Normal;

    private Vector3 AnimStartPos;
    private Vector3 AnimEndPos;

    private TeamScene TeamSceneInstance;

    // Use this for initialization
    void Awake()
    {
        // The inspector's from and to values are captured once so later tween restarts can reuse
        // them in either direction.
        AnimStartPos = TwPos.from;
        AnimEndPos = TwPos.to;
    }

    // 詳細画面を表示する。
    public void Open(int in_userPlayerId, bool in_isUser, System.Action in_backAction, TeamScene teamScene)
    {
        // Stored before the guards, so CallUpdateData uses the latest flag even when this call
        // returns early.
        InIsUser = in_isUser;

        // トゥイーン中だったら開けない
        if (TweenStatus == TweenState.OpenAnim)
        {
            return;
        }
        // 同じ値かどうかをチェックする
        if (SelectUserPlayerId == in_userPlayerId)
        {
            // The id already shown acts as a toggle and closes the window; OnClose then sets the
            // id to -1 so the next Open goes through.
            OnClose();
            return;
        }

        SelectUserPlayerId = in_userPlayerId;
        BackAction = in_backAction;
        TeamSceneInstance = teamScene;

        if (TweenStatus != TweenState.OpenAnim)
        {
            TweenStatus = TweenState.OpenAnim;
            // Restarts the fade from 0 to 1 over 0.35 s alongside the slide from the start to the
            // end position.
            TwAlpha = TweenAlpha.Begin(TwAlpha.gameObject, 0.35f, 1);
            TwAlpha.from = 0;
            TwAlpha.to = 1;

            TwPos = TweenPosition.Begin(TwPos.gameObject, TwPos.duration, AnimEndPos);
            TwPos.from = AnimStartPos;
            TwPos.to = AnimEndPos;

            // The final true registers the handler as one-shot, so the status returns to Normal
            // once the slide finishes and handlers do not pile up across opens.
            EventDelegate.Add(TwPos.onFinished, () =>
            {
                TweenStatus = TweenState.Normal;
            }, true);
        }

        OpenFlag = true;

        if(null != ScreenButtonObject)
        {
            ScreenButtonObject.SetActive(true);
        }

        UpdateData(in_isUser);
    }

    // データを再取得する
    private void UpdateData(bool in_isUser)
    {
        // 選手データ取得
        UserPlayerData data = TeamUtility.GetUserPlayerData(SelectUserPlayerId, in_isUser);
        if (data != null)
        {
            TeamUtility.SetUserPlayerData(data);
        }

        // 選手データが取得出来たら取得してセットする
        PlayerData playerData = data != null ? ManagerBase<Players, PlayerData>.Get(data.player_id) : null;
        RarityData rarityData = playerData != null ? ManagerBase<Rarities, RarityData>.Get(playerData.rarity_id) : null;

        ShoesData shoesData = null;

        if (data != null && data.shoes_data != null)
        {
            shoesData = ManagerBase<Shoes, ShoesData>.Get(data.shoes_data.shoes_id);
        }

        SkillTitle.text = TextDataManagerBase<TextResources>.Change("COMMON_PERSONAL_SKILL");

        // When no player data is found the skill labels keep whatever text they had.
        if (data != null)
        {
            // A skill id of 0 means an empty slot and shows the no-data text.
            SkillArray[0].text = data.skill_id1 != 0 ? TextDataManagerBase<SkillNames>.Change(data.skill_id1) : TextDataManagerBase<TextResources>.Change("COMMON_NO_DATA");
            SkillArray[1].text = data.skill_id2 != 0 ? TextDataManagerBase<SkillNames>.Change(data.skill_id2) : TextDataManagerBase<TextResources>.Change("COMMON_NO_DATA");
            SkillArray[2].text = data.skill_id3 != 0 ? TextDataManagerBase<SkillNames>.Change(data.skill_id3) : TextDataManagerBase<TextResources>.Change("COMMON_NO_DATA");
            int index = PlayerSkillCount;

            // The shoe slot is used only when the shoes carry a skill and their master record was
            // found; SkillArray needs at least four labels for this write.
            if (data.shoes_data != null && shoesData != null && data.shoes_data.skill_id != 0)
            {
                // Below the upgrade threshold the first shoe skill is shown, otherwise the second,
                // e.g. threshold 5 with enhance count 3 shows shoes_skill_id1, with count 5
                // shoes_skill_id2.
                SkillArray[index].text = (shoesData.skill_upgrade_enhance_count > data.shoes_data.enhance_count ? TextDataManagerBase<SkillNames>.Change(data.shoes_data.shoes_skill_id1) : TextDataManagerBase<SkillNames>.Change(data.shoes_data.shoes_skill_id2));
                ++index;
            }

            // Remaining labels are set to no-data so text from a previously shown player does not
            // linger.
            for (; index < SkillArray.Length; ++index)
            {
                SkillArray[index].text = TextDataManagerBase<TextResources>.Change("COMMON_NO_DATA");
            }
        }
    }

    public void CallUpdateData()
    {
        UpdateData(InIsUser);
    }

    //  戻るボタン
    public void OnClose()
    {
        // The id is cleared even when the window is already closed.
        SelectUserPlayerId = -1;

        if (!OpenFlag)
        {
            return;
        }

        if (BackAction != null)
        {
            BackAction();
        }

        EndedAnimationSetting();
    }

    // 消す。
    public void Close()
    {
        // Immediate hide: position and alpha are set directly and the tweens disabled, and
        // BackAction is not called.
        OpenFlag = false;
        TweenStatus = TweenState.Normal;

        TwPos.gameObject.transform.localPosition = AnimStartPos;
        TwAlpha.value = 0f;
        SelectUserPlayerId = -1;

        TwPos.enabled = false;
        TwAlpha.enabled = false;

        if (null != ScreenButtonObject)
        {
            ScreenButtonObject.SetActive(false);
        }
    }

    // 終了アニメーション設定
    private void EndedAnimationSetting()
    {
        OpenFlag = false;
        TweenStatus = TweenState.CloseAnim;

        if (null != ScreenButtonObject)
        {
            ScreenButtonObject.SetActive(false);
        }

        TwAlpha = TweenAlpha.Begin(TwAlpha.gameObject, 0.35f, 0);
        TwAlpha.from = 1;
        TwAlpha.to = 0;

        TwPos = TweenPosition.Begin(TwPos.gameObject, TwPos.duration, AnimEndPos);
        TwPos.from = AnimEndPos;
        TwPos.to = AnimStartPos;

        // Here the alpha tween, 0.35 s long, decides when the status returns to Normal.
        EventDelegate.Add(TwAlpha.onFinished, () =>
        {
            TweenStatus = TweenState.Normal;
        }, true);
    }

    //! 「戻る」で呼ばれる関数
    public bool OnBackFromPlayerDetail()
    {
        // Returns true when the back press was used up by closing this window.
        if (IsOpen)
        {
            OnClose();
            return true;
        }

        return false;
    }
}
