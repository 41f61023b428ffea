/*
 * Computes how many draft items the player can buy with team points, and maps a payment type to an
 * icon sprite name. The count divides the user's team_point, read from GameStateManager, by the
 * entry's normal price or, during a discount campaign, by its campaign price. It then adjusts the
 * count for free and first-purchase campaigns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 購入時に使われるのポイントや商品価格の表示を制御します。
/// </summary>
public static class DraftUtility
{
	/// <summary>
	/// チームポイントで購入できる個数の計算
	/// </summary>
	/// <returns>The team point.</returns>
	/// <param name="in_draftDataList">Draft data list.</param>
	public static int CalcTeamPoint(List<Network.DraftData> in_draftDataList){
		// Always uses index 1 of the list, so the list must hold at least two entries.
		return CalcTeamPoint(in_draftDataList, 1);
	}
	
	/// <summary>
	/// in_draftType is an index into in_draftDataList, not an enum value; an index outside the list
	/// throws.
	/// </summary>
	public static int CalcTeamPoint(List<Network.DraftData> in_draftDataList, int in_draftType){
		int itemNumber = 0;
		//個数を取得
		
		Network.UserData user = GameStateManager.Instance.User.Value;

		// Entries whose normal_price is zero or less skip the division entirely, so the count
		// stays 0 before the campaign adjustments below.
		if(in_draftDataList[in_draftType].normal_price > 0){
			//アイテムの状態で計算の仕方を変える
			if(in_draftDataList[in_draftType].campaign_status != Network.CampaignStatus.DiscountInCampaign){
				if(in_draftDataList[in_draftType].normal_price == 0){
					Debug.LogWarning("draftGroup = "+ in_draftDataList[in_draftType].draft_group_id+"normal_price = "+ in_draftDataList[in_draftType].normal_price);
					return 0;
				}
				// Integer division truncates: 250 team points at a price of 100 gives 2.
				itemNumber = user.team_point / in_draftDataList[in_draftType].normal_price;
			}else{
				//キャンペーン中0円商品はpriceが0円になる
				if(in_draftDataList[in_draftType].price == 0){
					Debug.LogWarning("draftGroup = "+ in_draftDataList[in_draftType].draft_group_id+"price = "+ in_draftDataList[in_draftType].price);
					return 0;
				}
				itemNumber = user.team_point / in_draftDataList[in_draftType].price;
			}

		}
		
		// チームポイント
		if(in_draftDataList[in_draftType].payment_type == Network.DraftPaymentType.TeamPoint){
			//キャンペーン中の0円を表示
			Debug.Log("<color=lime> CampaignStatus = "+in_draftDataList[in_draftType].campaign_status.ToString() +"</color>");
			if(in_draftDataList[in_draftType].campaign_status == Network.CampaignStatus.DayOnceFree){
				// The daily free draw adds one on top of what the points can buy, so 2 becomes 3.
				itemNumber++;
			}

			//ファーストガチャ、初回10%OFFキャンペーンの場合、１つしか購入できないフラグが立っているため
			//個数を０から１に変更する。
			if(in_draftDataList[in_draftType].campaign_status == Network.CampaignStatus.FirstDiscount 
			   || in_draftDataList[in_draftType].campaign_status == Network.CampaignStatus.FirstDiscountInCampaign){
				// This overwrites rather than adds, so the result is exactly 1 whatever the point
				// balance.
				itemNumber = 1;
			}
			
		}


		
		Debug.Log("<color=yellow>FirendPointDraft Count = " + itemNumber.ToString() + "</color>" );
		
		return itemNumber;
	}

	public static string getPointIcon(Network.DraftPaymentType in_pointTypeIndex){
		switch(in_pointTypeIndex){
		case Network.DraftPaymentType.IapPoint:
			return "Icon_CTcoin";
		case Network.DraftPaymentType.TeamPoint:
			return "Icon_Tpoint";
		case Network.DraftPaymentType.Ticket:
			return "Icon_tickt_entry";
		}
		// Payment types without a case yield an empty string.
		return string.Empty;
	}
}
