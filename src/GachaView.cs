/*
 * Shows the name and price of the gacha the scene has selected and sends a single-play request for
 * it. On the reply, the prizes and the user, player, item and point data are written to the scene
 * and GameStateManager before the production view opens. Back returns to the match detail view.
 */
using System.Collections;
using UnityEngine;
using Network;

/// <summary>
/// スペシャルマッチ・レイドのガチャ画面。シーンで選ばれているガチャを一回引く
/// </summary>
public class GachaView : MatchViewBase
{
	[SerializeField, Header("ガチャ名と価格")]
	private UILabel m_name;
	[SerializeField]
	private UILabel m_price;

	public override IEnumerator Setup()
	{
		GachaData gacha = scene.SelectGacha;
		// The label shows the text looked up by the gacha's name key, not the key itself.
		m_name.text = DataBase.TextDataManagerBase<DataBase.GachaNames>.Change(gacha.name_key);
		m_price.text = gacha.price.ToString();
		yield return true;
	}

	/// <summary>ガチャを引く。当たったものを持って演出へ</summary>
	public void OnClickPlay()
	{
		GachaData gacha = scene.SelectGacha;
		new MessageGachaPlay(message =>
		{
			var result = (MessageGachaPlay)message;
			GameStateManager gameState = Singleton<GameStateManager>.Instance;
			// The prizes are stored on the scene before NextView runs, so they are already in
			// place when the production view opens.
			scene.UserGetTargets = result.GetTargets;
			gameState.User.UpdateData(result.User);
			gameState.UserPlayers.UpdateData(result.UserPlayers);
			gameState.UserItemStacks.UpdateData(result.UserItemStacks);
			gameState.IapPoint = result.IapPoint;
			scene.NextView<GachaProductionView>();
			return true;
		})
		{
			// Every field but the count comes from the selected gacha; the count is fixed at one
			// play.
			GachaGroupId = gacha.gacha_group_id,
			PaymentType = gacha.payment_type,
			UseItemId = gacha.payment_item_id,
			Price = gacha.price,
			PlayCnt = 1,
		}.Send();
	}

	public override void Back()
	{
		scene.PrevView<MatchDetailView>();
	}
}
