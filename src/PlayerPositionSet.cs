/*
 * Drives position sprites from a player record: main and sub icons in Setup and a team-position
 * icon in SetPositionInTeam, skipping each sprite that is not assigned.
 */
using UnityEngine;

/// <summary>
/// 選手のポジション表示：メイン・サブポジションのアイコンと、チームでのポジション（ベンチならベンチ）
/// </summary>
public class PlayerPositionSet : MonoBehaviour
{
    [SerializeField] private UISprite m_mainPosition = null;
    [SerializeField] private UISprite[] m_subPositions = null;
    [SerializeField] private UISprite m_teamPosition = null;

    /// <summary>
    /// 選手のポジションを表示する（null なら全部隠す）
    /// </summary>
    public void Setup(DataBase.PlayerData player)
    {
        if (m_mainPosition != null)
        {
            m_mainPosition.gameObject.SetActive(player != null);
            if (player != null)
            {
                m_mainPosition.spriteName = PlayerDataUtility.GetPositionIconName(player.position_id_main);
            }
        }
        if (m_subPositions == null)
        {
            return;
        }
        // With no player an empty array hides every sub icon; a None entry hides its slot, and
        // slots beyond the array length are hidden too.
        PositionId[] subs = (player != null) ? player.GetSubpositionIdsArray() : new PositionId[0];
        for (int i = 0; i < m_subPositions.Length; i++)
        {
            bool visible = i < subs.Length && subs[i] != PositionId.None;
            m_subPositions[i].gameObject.SetActive(visible);
            if (visible)
            {
                m_subPositions[i].spriteName = subs[i].GetPositionIconName();
            }
        }
    }

    /// <summary>
    /// チームでのポジション（None はチーム外で非表示）
    /// </summary>
    public void SetPositionInTeam(PositionId position, bool inBench)
    {
        if (m_teamPosition == null)
        {
            return;
        }
        // Shown on the bench even with position None; the sprite name is set even when the icon is
        // hidden.
        m_teamPosition.gameObject.SetActive(inBench || position != PositionId.None);
        m_teamPosition.spriteName = position.GetPositionIconName2(inBench);
    }
}
