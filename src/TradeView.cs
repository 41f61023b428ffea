/*
 * Base class for trade screens: it exposes IsBusy, which only subclasses can set, and requires
 * them to implement Back.
 */
using UnityEngine;
using Network;

public abstract class TradeView : MonoBehaviour
{
	// ビジー中か
	public bool		IsBusy			{ get; protected set; }
	
	// 実装必須の戻る処理
    public abstract void Back();
}
