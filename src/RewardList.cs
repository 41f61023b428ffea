using UnityEngine;

/// <summary>
/// デバッグシーンで報酬の表示を並べておく場所
/// </summary>
public class RewardList : MonoBehaviour
{
}
