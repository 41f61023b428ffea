/*
 * Static helpers that read the player's state: how many of an item they hold, a padded display
 * string for a user id, and whether a player or item is in the tradable lists and inside its trade
 * window. The Is...Select methods count matching entries, and that count bounds the recursion of
 * the Multi checks, which walk the matching entries in tradable-id order until one is inside its
 * window. The One checks look only at the first match in list order. Window edges are inclusive,
 * and DateTime.Parse throws FormatException on a time string it cannot read.
 */
using System;
using System.Collections.Generic;
using DataBase;
using Network;
using ItemData = Network.ItemData;

/// <summary>
/// ユーザーデータに関連する基本処理
/// (スレイブに既に持っている情報から、いい感じに値を返す汎用メソッド群)
/// </summary>
public static class UserDataUtility {

	//============================
	// ユーザーのアイテムの所持数を取得
	//============================
	public static int GetUserItemStack(int _itemId)
	{
		List<ItemData> itemDatas = Singleton<GameStateManager>.Instance.UserItemStacks.Value;

		int retVal = 0;

		foreach(ItemData itemdata in itemDatas)
		{
			if(itemdata.item_id == _itemId)
			{
				// The loop does not stop at the first match, so if several entries share the id,
				// the last one's cnt is returned; with no match the result is 0.
				retVal = itemdata.cnt;
			}
		}

		return retVal;
	}

	/// <summary>
	/// ユーザーのIDを9桁に変換して文字列化
	/// </summary>
	/// <param name="userId">変換したいユーザーID</param>
	/// <returns></returns>
	public static string GenerateUserIdString(int userId)
	{
		// Zero placeholders pad the id to nine digits and each comma inserts the culture's group
		// separator, so 12345 becomes 000,012,345 where that separator is a comma; more digits
		// widen the result and a negative id gains a minus sign.
		return userId.ToString ("000,000,000");
	}

	#region メソッド Method

	/// <summary>
	/// 与えられたプレイヤーが交換可能リストに含まれているか
	/// </summary>
	/// <returns>The player select.</returns>
	/// <param name="userPlayerData">User player data.</param>
	public static int IsTradePlayerSelect(UserPlayerData userPlayerData)
	{
		TradablePlayerData[] playerData = TradablePlayers.AllDataToArray;

		// The result is how many tradable entries share the player's id: 0 means not tradable, and
		// above 1 means several entries, each with its own window; the Multi check takes this
		// count.
		int same_player_count = 0;
		foreach(var str in playerData)
		{
			if(userPlayerData.player_id == str.player_id)
			{
				same_player_count ++;
			}
		}

		// リストに含まれていなかったら交換不可
		return same_player_count;
	}

	/// <summary>
	/// 与えらたプレイヤーが交換可能期間内にあるか
	/// </summary>
	/// <param name="userPlayerData">User player data.</param>
	/// <param name="currentTime">Current time.</param>
	public static bool TradeDeadLineCheck_OnePlayer(UserPlayerData userPlayerData, DateTime currentTime)
	{
		TradablePlayerData[] playerData = TradablePlayers.AllDataToArray;

		// Only the first entry with the player's id is checked here, whatever the windows of later
		// duplicates are.
		int foundIndex = Array.FindIndex(playerData, s => s.player_id == userPlayerData.player_id);
		if(foundIndex == -1)
		{
			return false;
		}

		//---------------------------
		// もし開始と終了の時刻が無かったら
		//---------------------------
		if ((playerData [foundIndex].trade_start_at == null) && (playerData [foundIndex].trade_end_at == null)) 
		{
			return true;
		}
		
		//---------------------------
		// もしどっちも入ってたら
		//---------------------------
		if ((playerData[foundIndex].trade_start_at != null) && (playerData[foundIndex].trade_end_at != null)) 
		{
			DateTime start_time = DateTime.Parse(playerData[foundIndex].trade_start_at) ;
			DateTime end_time = DateTime.Parse(playerData[foundIndex].trade_end_at) ;

			// Both bounds are inclusive: with start 10:00 and end 12:00, times of 09:59 and 12:01
			// are rejected but 10:00 and 12:00 both pass.
			if(currentTime < start_time)
			{
				return false;
			}

			if(currentTime > end_time)
			{
				return false;
			}

			return true;
		}
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((playerData[foundIndex].trade_start_at != null) && (playerData[foundIndex].trade_end_at == null)) 
		{
			DateTime start_time = DateTime.Parse(playerData[foundIndex].trade_start_at) ;
			if(currentTime < start_time)
			{
				return false;
			}
			
			return true;
		}

		
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((playerData[foundIndex].trade_start_at == null) && (playerData[foundIndex].trade_end_at != null)) 
		{
			DateTime end_time = DateTime.Parse(playerData[foundIndex].trade_end_at) ;
		
			if(currentTime > end_time)
			{
				return false;
			}
			
			return true;
		}


		// なにも無かったらそもそも交換リストに入っていないので交換不可として返す
		return false;
	}

	// 再帰で回すバージョン
	public static bool TradeDeadLineCheck_MultiPlayers(UserPlayerData userPlayerData, DateTime currentTime, int same_player_count, int return_count = 1, int foundIndex = 0)
	{
		//---------------------------
		// 初回だったら検索
		//---------------------------
		int foundIndex_current = 0;

		// return_count is the 1-based occurrence being checked and foundIndex the array index of
		// the previous one. An entry outside its window moves on to the next occurrence while
		// return_count is below same_player_count, and gives false once they are equal. An entry
		// inside its window, or with no times, returns true at once.
		int i_player_id = userPlayerData.player_id;
		TradablePlayerData[] playerData = TradablePlayers.AllDataToArray;
		// The list is re-read and sorted on every call so that foundIndex from the previous level
		// points into the same order; occurrences are visited in ascending tradable_player_id.
		Array.Sort<TradablePlayerData>(playerData, 
		   (a, b) => { return a.tradable_player_id - b.tradable_player_id; }
		);
		// This array holds player ids in the sorted order and exists only so IndexOf can search
		// with a start index.
		int [] MyPlayerIDs = new int[playerData.Length];
		for(int i = 0; i < playerData.Length; i ++)
		{
			MyPlayerIDs [i] = playerData [i].player_id;
		}
		//--------------------------
		// Listに自分が登録されていたら
		//--------------------------
		if (return_count == 1) {
			// Example: the player sits at sorted indexes 2 and 5 and same_player_count is 2. The
			// first call finds 2; if that window has ended, the method recurses with return_count
			// 2 and foundIndex 2, the search from 3 finds 5, and that entry's window decides the
			// result.
			foundIndex_current = Array.IndexOf(MyPlayerIDs, i_player_id);
		} else {
			foundIndex_current = Array.IndexOf(MyPlayerIDs, i_player_id, foundIndex + 1);
		}
		// A result of -1 also ends the walk when fewer occurrences exist than same_player_count
		// says.
		if(foundIndex_current == -1)
		{
			return false;
		}
		
		
		//---------------------------
		// もし開始と終了の時刻が無かったら
		//---------------------------
		if ((playerData [foundIndex_current].trade_start_at == null) && (playerData [foundIndex_current].trade_end_at == null)) 
		{
			return true;
		}
		
		//---------------------------
		// もしどっちも入ってたら
		//---------------------------
		if ((playerData[foundIndex_current].trade_start_at != null) && (playerData[foundIndex_current].trade_end_at != null)) 
		{
			DateTime start_time = DateTime.Parse(playerData[foundIndex_current].trade_start_at) ;
			DateTime end_time = DateTime.Parse(playerData[foundIndex_current].trade_end_at) ;
			
			if(currentTime < start_time && same_player_count > return_count)
			{
				// The assignment inside the argument list only passes return_count + 1; the local
				// value is not read again.
				return TradeDeadLineCheck_MultiPlayers(userPlayerData, currentTime, same_player_count, return_count = return_count + 1 ,foundIndex_current);
			}

			if(currentTime < start_time  && same_player_count == return_count)
			{
				return false;
			}


			if(currentTime > end_time && same_player_count > return_count)
			{
				return TradeDeadLineCheck_MultiPlayers(userPlayerData, currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}

			if(currentTime > end_time && same_player_count == return_count)
			{
				return false;
			}
			
			return true;
		}
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((playerData[foundIndex_current].trade_start_at != null) && (playerData[foundIndex_current].trade_end_at == null)) 
		{
			DateTime start_time = DateTime.Parse(playerData[foundIndex_current].trade_start_at) ;

			// With no end time, only a start that is still in the future can reject, and the entry
			// then defers to the next occurrence if one remains.
			if(currentTime < start_time && same_player_count > return_count)
			{
				return TradeDeadLineCheck_MultiPlayers(userPlayerData, currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}

			if(currentTime < start_time)
			{
				return false;
			}
			
			return true;
		}
		
		
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((playerData[foundIndex_current].trade_start_at == null) && (playerData[foundIndex_current].trade_end_at != null)) 
		{
			DateTime end_time = DateTime.Parse(playerData[foundIndex_current].trade_end_at) ;
			if(currentTime > end_time && same_player_count > return_count)
			{
				return TradeDeadLineCheck_MultiPlayers(userPlayerData, currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}
			
			if(currentTime > end_time)
			{
				return false;
			}
			
			return true;
		}
		
		
		// なにも無かったらそもそも交換リストに入っていないので交換不可として返す
		return false;
	}

	/// <summary>
	/// 与えられたアイテムが交換可能リストに含まれているか
	/// </summary>
	/// <returns>The item select.</returns>
	/// <param name="itemData">Item data.</param>
	public static int IsTradeItemSelect(ItemData itemData)
	{

		TradableItemData[] item_data = TradableItems.AllDataToArray;
		// Counts the same way as IsTradePlayerSelect, keyed by item_id; the count bounds
		// TradeDeadLineCheck_MultiItems.
		int same_item_count = 0;
		foreach(var str in item_data)
		{
			if(itemData.item_id == str.item_id)
			{
				same_item_count ++;
			}
		}

		return same_item_count;
	}

	/// <summary>
	/// 与えられたアイテムが交換可能期間にあるか
	/// </summary>
	/// <returns><c>true</c>, if dead line check_ one item was itemed, <c>false</c> otherwise.</returns>
	/// <param name="itemData">Item data.</param>
	/// <param name="currentTime">Current time.</param>
	public static bool TradeDeadLineCheck_OneItem(ItemData itemData, DateTime currentTime)
	{
		TradableItemData[] item_data = TradableItems.AllDataToArray;
		
		// Only the first matching item is checked, using the same inclusive window rules as the
		// single-player check.
		int foundIndex = Array.FindIndex(item_data, s => s.item_id == itemData.item_id);
		if(foundIndex == -1)
		{
			return false;
		}

		//---------------------------
		// もし開始と終了の時刻が無かったら
		//---------------------------
		if ((item_data [foundIndex].trade_start_at == null) && (item_data [foundIndex].trade_end_at == null)) 
		{
			return true;
		}
		
		//---------------------------
		// もしどっちも入ってたら
		//---------------------------
		if ((item_data[foundIndex].trade_start_at != null) && (item_data[foundIndex].trade_end_at != null)) 
		{
			DateTime start_time = DateTime.Parse(item_data[foundIndex].trade_start_at) ;
			DateTime end_time = DateTime.Parse(item_data[foundIndex].trade_end_at) ;
			
			if(currentTime < start_time)
			{
				return false;
			}
			
			if(currentTime > end_time)
			{
				return false;
			}
			
			return true;
		}
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((item_data[foundIndex].trade_start_at != null) && (item_data[foundIndex].trade_end_at == null)) 
		{
			DateTime start_time = DateTime.Parse(item_data[foundIndex].trade_start_at) ;
			if(currentTime < start_time)
			{
				return false;
			}
			
			return true;
		}



		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((item_data[foundIndex].trade_start_at == null) && (item_data[foundIndex].trade_end_at != null)) 
		{
			DateTime end_time = DateTime.Parse(item_data[foundIndex].trade_end_at) ;
			if(currentTime > end_time)
			{
				return false;
			}
			
			return true;
		}

		// なにも無かったらそもそも交換リストに入っていないので交換不可として返す
		return false;
	}

	// 再帰バージョン
	public static bool TradeDeadLineCheck_MultiItems(ItemData itemData, DateTime currentTime, int same_player_count, int return_count = 1, int foundIndex = 0)
	{
		//---------------------------
		// 初回だったら検索
		//---------------------------
		int foundIndex_current = 0;
			
		// Walks the tradable items the same way the player version walks players: return_count is
		// the 1-based occurrence, foundIndex the previous occurrence's index, and
		// same_player_count holds the item count.
		TradableItemData[] item_data = TradableItems.AllDataToArray;

		// Both branches sort by tradable_item_id and build the id array the same way. They differ
		// only in where IndexOf starts: at the beginning on the first call, or one past the
		// previous occurrence.
		if (return_count == 1) {
			Array.Sort (item_data, 
		       (a, b) => {
					return a.tradable_item_id - b.tradable_item_id; 
				}
			);

			int[] ItemIDs = new int[item_data.Length];
			for (int i = 0; i < item_data.Length; i++) {
				ItemIDs [i] = item_data [i].item_id;
			}

			foundIndex_current = Array.IndexOf (ItemIDs, itemData.item_id);
		} else {
			Array.Sort (item_data, 
			           (a, b) => {
				return a.tradable_item_id - b.tradable_item_id; 
			}
			);
			
			int[] ItemIDs = new int[item_data.Length];
			for (int i = 0; i < item_data.Length; i++) {
				ItemIDs [i] = item_data [i].item_id;
			}
			
			foundIndex_current = Array.IndexOf (ItemIDs, itemData.item_id, foundIndex + 1);
		}
		if(foundIndex_current == -1)
		{
			return false;
		}
		
		//---------------------------
		// もし開始と終了の時刻が無かったら
		//---------------------------
		if ((item_data [foundIndex_current].trade_start_at == null) && (item_data [foundIndex_current].trade_end_at == null)) 
		{
			return true;
		}
		
		//---------------------------
		// もしどっちも入ってたら
		//---------------------------
		if ((item_data[foundIndex_current].trade_start_at != null) && (item_data[foundIndex_current].trade_end_at != null)) 
		{
			DateTime start_time = DateTime.Parse(item_data[foundIndex_current].trade_start_at) ;
			DateTime end_time = DateTime.Parse(item_data[foundIndex_current].trade_end_at) ;

			// An entry outside its window tries the next occurrence while any remain; on the last
			// one the result is false.
			if(currentTime < start_time && same_player_count > return_count)
			{
				return TradeDeadLineCheck_MultiItems(itemData, currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}
			
			if(currentTime < start_time && same_player_count == return_count)
			{
				return false;
			}

			if(currentTime > end_time && same_player_count > return_count)
			{
				return TradeDeadLineCheck_MultiItems(itemData, currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}
			
			if(currentTime > end_time && same_player_count == return_count)
			{
				return false;
			}
			
			return true;
		}
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((item_data[foundIndex_current].trade_start_at != null) && (item_data[foundIndex_current].trade_end_at == null)) 
		{
			DateTime start_time = DateTime.Parse(item_data[foundIndex_current].trade_start_at) ;
			if (currentTime < start_time && same_player_count > return_count) 
			{
				return TradeDeadLineCheck_MultiItems(itemData, currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}

			// Still before the start, with no occurrence left to try.
			if (currentTime < start_time) {
				return false;
			}
			return true;
		}
		
		
		
		//---------------------------
		// もし開始終了時刻のどっちかしかなかったら
		//---------------------------
		if ((item_data[foundIndex_current].trade_start_at == null) && (item_data[foundIndex_current].trade_end_at != null)) 
		{
			DateTime end_time = DateTime.Parse(item_data[foundIndex_current].trade_end_at) ;
			if (currentTime > end_time && same_player_count > return_count) 
			{
				return TradeDeadLineCheck_MultiItems(itemData,currentTime, same_player_count, return_count = return_count + 1, foundIndex_current);
			}

			if (currentTime > end_time) {
				return false;
			}
			return true;
		}
		
		// なにも無かったらそもそも交換リストに入っていないので交換不可として返す
		return false;
	}
	#endregion

}
