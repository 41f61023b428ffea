/*
 * Shows a notice of added CT points: Initial writes the current and added point counts into two
 * labels with thousands grouping and then activates the window's GameObject, which SetActiveWindow
 * can hide again.
 */
using UnityEngine;

/// <summary>
/// CTポイント追加のお知らせViewController
/// </summary>
public class CTPointAnnounceView : MonoBehaviour
{
    /// <summary>
    /// CTポイント
    /// </summary>
    [SerializeField] private UILabel IapPoint;

    /// <summary>
    /// CTポイント追加ラベル
    /// </summary>
    [SerializeField] private UILabel AddIapPoint;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initial(int iap, int addiap)
    {
        // The "#,0" pattern groups thousands and always prints at least one digit, so 12345
        // becomes "12,345" under a comma-grouping culture and 0 stays "0".
        string iapPoint = string.Format("{0:#,0}", iap);
        string addIapPoint = string.Format("{0:#,0}", addiap);
        this.IapPoint.text = iapPoint;
        this.AddIapPoint.text = addIapPoint;
        this.SetActiveWindow(true);
    }

    /// <summary>
    /// ウィンドウ開閉
    /// </summary>
    public void SetActiveWindow( bool active )
    {
        this.gameObject.SetActive(active);
    }
}
