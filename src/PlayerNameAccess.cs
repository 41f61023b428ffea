/*
 * Fills one name row from a PlayerSimpleData: the name looked up by player ID and, when the sprite
 * is assigned, the main-position icon; Active shows or hides the row.
 */
using UnityEngine;
using StatsWindowData;

/// <summary>
/// スタッツウィンドウの選手名一行
/// </summary>
public class PlayerNameAccess : MonoBehaviour
{
	[SerializeField, Header("選手名")]
	private UILabel m_name;

	[SerializeField, Header("メインポジションのアイコン")]
	private UISprite m_position;

	public bool Active
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public void SetupData(PlayerSimpleData data)
	{
		m_name.text = DataBase.PlayerNames.ChangeFromPlayerId(data.PlayerId);
		if (m_position != null)
		{
			m_position.spriteName = PlayerDataUtility.GetPositionIconName(data.MainPositionId);
		}
	}
}
