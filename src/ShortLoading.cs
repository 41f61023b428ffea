/*
 * Exposes write-only switches for two touch blockers, a bare collider and a game object, which
 * LoadingManager sets when it shows the short loader.
 */
using UnityEngine;

/// <summary>
/// ローディング
/// 
/// マネージャークラスの子なので、マネージャークラスから操作する事が前提
/// 
/// </summary>
public class ShortLoading : MonoBehaviour
{
	[SerializeField] private BoxCollider	DisabledAreaNonSprite;		// 外タッチを禁止する
	[SerializeField] private GameObject		DisabledArea;		// 外タッチを禁止する
	
	public bool	DisabledAreaNonSpriteEnable { set { DisabledAreaNonSprite.enabled = value; } }
	public bool	DisabledAreaEnable { set { DisabledArea.SetActive(value); } }

}
