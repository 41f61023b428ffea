/*
 * Drives the friend-list tab strip: toggles indexed by EFriendList, badge counts for received and
 * sent requests, and a white label on the active tab. User taps arrive in OnPushToggle, which
 * reads the enum from the toggle's name, stores it and notifies the registered callback.
 * ChangeToggleActive switches tabs from code without the callback. Both paths recolor the labels
 * from m_eFriendList.
 */
using UnityEngine;

public class FriendListGroup : MonoBehaviour 
{
    /// <summary>
    /// Values must match the toggle positions in ToggleList and the number after the underscore in
    /// each toggle's name.
    /// </summary>
    public enum EFriendList
    {
        Friends,
        Proposed,
        Proposing,
    }
    public delegate void CallbackChangeListData(EFriendList in_eFriendList);
    CallbackChangeListData m_callbackChangeListData;

    [SerializeField]
    [Header ("---申請待ちの人数表示用")]
    private UISprite IconSprite;
    [SerializeField]
    private UILabel IconLabel;

    [SerializeField]
    [Header ("---申請中の人数表示用")]
    private UISprite ProposingIconSprite;
    [SerializeField]
    private UILabel ProposingIconLabel;


    [SerializeField]
    [Header ("---タブの配列")]
    private UIToggle[] ToggleList;

    /// <summary>
    /// Defaults to Friends (0), so ChangeToggleActive(Friends) returns false before any other tab
    /// has been chosen.
    /// </summary>
    EFriendList m_eFriendList;


	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    /// <summary>
    /// 友達テキスト切替の通知を受け取るためコールバックを登録する
    /// </summary>
    /// <param name="in_callback"></param>
    public void SetCallback(CallbackChangeListData in_callback)
    {
        m_callbackChangeListData = in_callback;
    }

    public void SetProposedCount(int in_count)
    {
        if (in_count > 0)
        {
            IconSprite.gameObject.SetActive(true);
            // Counts above 10 show "10+", while exactly 10 shows "10".
            IconLabel.text = in_count > 10 ? "10+" : in_count.ToString();
        }
        else
        {
            IconSprite.gameObject.SetActive(false);
        }
    }

    public void SetProposingCount(int in_count)
    {
        if (in_count > 0)
        {
            ProposingIconSprite.gameObject.SetActive(true);
            ProposingIconLabel.text = in_count > 10 ? "10+" : in_count.ToString();
        }
        else
        {
            ProposingIconSprite.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// トグルをアクティブにして、タブを切り替える
    /// これはスクリプトからトグルの押し直しなので、コールバックは呼ばれない
    /// </summary>
    /// <param name="in_eFriendList"></param>
    public bool ChangeToggleActive(EFriendList in_eFriendList)
    {
        if (m_eFriendList == in_eFriendList)
        {
            // Returns false and changes nothing when that tab is already current.
            return false;
        }

        // Stored before the toggles change, so if setting their values triggers OnPushToggle, it
        // sees no change and skips the callback.
        m_eFriendList = in_eFriendList;

        // アクティブにする
        for (int index = 0; index < ToggleList.Length; ++index)
        {
            // true を通知 他は false が通知される 
            ToggleList[index].value = index == (int)in_eFriendList;
        }
        ChangeLabelColor();
        return true;

    }
    
    public void OnPushToggle()
    {
        // on 判定がなければ切替時2回呼ばれる
        if (!UIToggle.current.value)
        {
            // A switch fires for both the toggle turning off and the one turning on; only the "on"
            // event continues.
            return;
        }

        // Toggle names must look like "Tab_1": the text after the first underscore is parsed as
        // the enum index, and a name without an underscore throws.
        EFriendList eFriendList = (EFriendList)int.Parse(UIToggle.current.name.Split('_')[1]);
        // 切替対象なら

        if (eFriendList != m_eFriendList)
        {
            m_eFriendList = eFriendList;

            // プレイヤーから誘われてるが一つでも来てる場合
            IconSprite.gameObject.SetActive(!(m_eFriendList == EFriendList.Proposed));
            // コールバックあったら通知
            if (m_callbackChangeListData != null)
            {
                m_callbackChangeListData(m_eFriendList);
            }
            ChangeLabelColor();
        }
    }

    public void ChangeLabelColor()
    {
        for (int i = 0; i < ToggleList.Length; i++)
        {
            if( i != (int) m_eFriendList)
            {
                // Inactive tabs get grey labels (127/255 per channel), and the active tab gets
                // white.
                ToggleList[i].GetComponentInChildren<UILabel>().color
                    = new Color( (127f/255f),(127f/255f),(127f/255f) );
            }
            else
            {
                ToggleList[i].GetComponentInChildren<UILabel>().color
                    = new Color( (255f/255f),(255f/255f),(255f/255f) );
            }
        }
    }
}
