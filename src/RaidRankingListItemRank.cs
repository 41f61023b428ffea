/*
 * Shows one ranking row with nickname, level, raid points, rank and team logo, and forwards a tap
 * on the row's user button to the parent view with the stored user id. Initilize must run before
 * any tap, since it stores both the id and the parent view.
 */
using UnityEngine;


[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
public class RaidRankingListItemRank : MonoBehaviour 
{
	[Header("--- UI関連参照 ---")]
	[SerializeField] UILabel m_OwnerName;
    [SerializeField] UILabel m_Level;
	[SerializeField] UILabel m_Raid_Point;
	[SerializeField] UILabel m_RankLabel;
	[SerializeField] UILabel m_RankOutLabel;

    [SerializeField] UISprite m_Logo;
	[SerializeField] UISprite m_BackGround;

	[SerializeField] GameObject m_UserButton;

    // 自身の持つユーザーID
    private int userId;

	private RaidRankingView m_parentView;

	public void Initilize(int user_id, string nickName, long raid_point, int rank,
		int original_team_id, int level, RaidRankingView parentView)
	{
        var base_data = GameStateManager.Instance.User.Value;

        //自分のデータならボタンをつけず、明るくする
        if (user_id == NetworkManager.Instance.UserId)
        {
			// Only the player's own row gets the hidden button and highlighted background; other
			// rows keep their prefab look.
			m_UserButton.SetActive(false);
			m_BackGround.spriteName = "white_bg";
			m_BackGround.color = new Color(0.168f, 0.482f, 0.6f, 0.7f);
        }

        userId = user_id;
        m_OwnerName.text = nickName;
        m_Raid_Point.text = raid_point.ToString();
        //もし、順位が０ならば「-」表示
        if(rank == 0)
        {
			// Rank 0 means out of ranking: the rank-out label replaces the number.
			m_RankOutLabel.gameObject.SetActive(true);
			m_RankLabel.gameObject.SetActive(false);
        }
        else
        {
			m_RankOutLabel.gameObject.SetActive(false);
			m_RankLabel.text = rank.ToString();
			m_RankLabel.gameObject.SetActive(true);
        }
        // The level label is the localized prefix followed by the number.
        m_Level.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(DataBase.TextResources.COMMON_LV);
        m_Level.text += level.ToString();

        // エンブレム処理
        m_Logo.spriteName = DataBase.OriginalTeams.Get(original_team_id).team_logo_id;

		m_parentView = parentView;
	}

    public void OnClickTeamInfo()
    {
        // Stays null until Initilize runs, so an earlier tap does nothing.
        if (m_parentView != null)
        {
            m_parentView.DispUserTeamInfo(userId);
        }
    }

}
