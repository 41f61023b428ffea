/*
 * Shows a team logo button's state: the clear mark is visible when cleared, and the logo is tinted
 * white when unlocked and black otherwise.
 */
using UnityEngine;

public class NormalMatchTeamLogoButton : MonoBehaviour
{
    [SerializeField]
    private UISprite m_TeamLogo;

    [SerializeField]
    private UISprite m_ClearMark;

    public int TeamId { get; set; }

    public void SetClearedFlag(bool flag)
    {
        m_ClearMark.gameObject.SetActive(flag);
    }

    public void SetUnlockedFlag(bool flag)
    {
        if (flag == true)
        {
            m_TeamLogo.color = Color.white;
        }
        else
        {
            m_TeamLogo.color = Color.black;
        }
    }
}
