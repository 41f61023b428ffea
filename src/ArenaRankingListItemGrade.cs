/*
 * Builds one grade entry of the arena final-grade award list: the grade image, then the awards
 * laid out as a player row and rows of up to eight item or equipment cells. Initialize orders the
 * awards as players, then items, then equipment, sets the grade image, and passes the ordered list
 * to CreateList. CreateList fills this object's own row first and clones AddListObject for each
 * further row. Clones are stacked 96.5 units apart, and the drag collider grows by one row each
 * time so scrolling still covers them.
 */
using UnityEngine;
using System.Collections.Generic;
using DataBase;

[ RequireComponent( typeof( BoxCollider ), typeof( UIDragScrollView ) ) ]
public class ArenaRankingListItemGrade : MonoBehaviour
{
	[SerializeField]
	private GameObject		PlayerObject;
	
	[SerializeField]
	private UILabel			PlayerExposition;
	
	[SerializeField]
	private UISprite		Player;
	
	[SerializeField]
	private UISprite		Position;
	
	[SerializeField]
	private UISprite		Rarity;
	
	[SerializeField]
	private UITexture		MatchGroupTextureUI;


	[SerializeField]
	private GameObject		ItemObject;		// 単一品

	[SerializeField]
	private UITexture[]		ItemSprite;		// 汎用アイテム画像
	
	[SerializeField]
	private UILabel[]		CntLabel;		// 汎用アイテム個数
	
	[SerializeField]
	private UILabel[]		ItemEffectLabel;
	
	[SerializeField]
	private	GameObject		InventorySlot;
	
	
	[ SerializeField ]
	[ Header ( "--- 可変対応用 ---" ) ]
	private GameObject		AddListObject;
	
	private readonly int ITEM_COUNT 	= 8;
	private readonly int PLAYER_COUNT 	= 1;
	
	// リスト加算設定
	private readonly float ADD_LIST_POSITION_Y 		= -96.5f;
	
	// ドラックスクロールコライダーサイズ設定
	private readonly float BOXCOLLIDER_SIZE_X	  	= 750;
	private readonly float BOXCOLLIDER_CENTER_X	  	= 20.0f;
	private readonly float BOXCOLLIDER_SIZEUP_NUM 	= 140;
	
	/// <summary>
	/// Running collider height and center, changed once per added row by ColliderReSize; the start
	/// values cover this object's own row.
	/// </summary>
	private float BoxColliderSizeY   = 204.0f;
	private float BoxColliderCenterY = 50.0f;
	
	// リストの登録順を選手＞アイテム＞装備にしたいので連結してソート
	private List<ArenaRanking.AwardData> Sortedlist = new List<ArenaRanking.AwardData>();
	
	/// <summary>
	/// True until the first cloned item row has created its slots; later item rows are cloned from
	/// an earlier row and reuse the slots that came with it.
	/// </summary>
	private bool	IsInitInventories = true;
	
	
	public void Initialize( ArenaRanking.FinalGradeData _data )
	{
		ItemObject.SetActive( false );
		PlayerObject.SetActive( false );
		
		ListSort( _data );
		RankRangeTextChange( _data );
		
		// Sortedlist is never null here; an empty list builds no rows, as CreateList reads _list[0].
		if(Sortedlist != null && Sortedlist.Count > 0){
			CreateList(Sortedlist);
		}
	}
	
	/// <summary>
	/// データを並び替えに使うリストに登録.
	/// </summary>
	public void ListSort( ArenaRanking.FinalGradeData _data )
	{
		// 外側の選手の数だけループして選手のみをリストに入れて新リストを作成
		for( int i = 0; i < _data.Awards.Count; i++ ){
			// An award enters the list once for each loop it matches; awards with no player, item
			// or listed equipment category are left out.
			if(_data.Awards[i].player_id != 0){
				Sortedlist.Add(_data.Awards[i]);
			}
		}
		
		// 選手以外のリストアイテムを足し込む
		for( int k = 0; k < _data.Awards.Count; k++ ){
			if(_data.Awards[k].item_id != 0){
				Sortedlist.Add(_data.Awards[k]);
			}
		}
		
		// 装備品は最後に足し込む
		for (int y = 0; y < _data.Awards.Count; y++) {
			// Equipment categories other than 1 and 2 are dropped here.
			if(_data.Awards[y].inventory_category_id == 1 || _data.Awards[y].inventory_category_id == 2 ){
				Sortedlist.Add(_data.Awards[y]);
			}
		}
	}
	
	/// <summary>
	/// ランクレンジの文字変更する.
	/// </summary>
	private void RankRangeTextChange( ArenaRanking.FinalGradeData _data )
	{
		ArenaGradeData arenaGradeData = ArenaGrades.Get( _data.ArenaGradeId );
		// Without grade data the texture keeps whatever it showed before.
		if( arenaGradeData == null ) {
			Debug.LogWarning( "<color=yellow>該当するグループが存在しない。（ArenaGradeId : " + _data.ArenaGradeId + "）</color>" );
			return;
		}
		
		// グループ0の時は画像の表示を非表示にする.
		if (arenaGradeData.arena_grade_id == 0) {
			MatchGroupTextureUI.mainTexture	= null;
			return;
		}
		
		//アリーナクラス読み込み画像取得
		ArenaScene.GradeImage gradeImage = Singleton<GameStateManager>.Instance.GetArenaGradeImage(arenaGradeData.arena_grade_id);
		
		
		// Cleared first so a grade whose image is not loaded shows nothing rather than an earlier
		// texture.
		MatchGroupTextureUI.mainTexture	= null;
		if( gradeImage != null && null != gradeImage.Tex )
		{
			// Fits the texture to 23 units high with its aspect kept: a 200 by 50 texture gives a
			// ratio of 0.46 and a width of 92.
			float wRatio = 23.0f / gradeImage.Tex.height;  
			MatchGroupTextureUI.SetDimensions( (int)((float)gradeImage.Tex.width * wRatio), 23 );
	 		MatchGroupTextureUI.mainTexture	= gradeImage.Tex;
		}
	}
	
	// プレイヤー画像を初期化する
	private void SetPlayer(int _playerId , int _cnt)
	{
		PlayerObject.SetActive( true );
		
		Player.spriteName = "item_icon00_player_2";
		
		DataBase.PlayerData tmpPlayerData = DataBase.Players.Get( _playerId );
		DataBase.RarityData tmpRarityData = DataBase.Rarities.Get( tmpPlayerData.rarity_id );
		
		Rarity.color      = PlayerDataUtility.GetPlayerRarityColor( tmpPlayerData.player_id );
		Rarity.SetDimensions( 21 * tmpRarityData.rarity, 21);
		Position.spriteName = PlayerDataUtility.GetPositionIconName( tmpPlayerData.position_id_main );
		PlayerExposition.text =  DataBase.PlayerNames.ChangeFromPlayerId( tmpPlayerData.player_id );
		PlayerExposition.text += string.Format(DataBase.TextResources.Change("COMMON_PLAYERS_SEASON"), tmpPlayerData.season );
		// 1個以上持っている場合所持数を描画
		if ( 1 < _cnt ) {
			PlayerExposition.text += string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"),string.Empty, _cnt.ToString() );
		}
	}
	
	/// <summary>
	/// ドラックスクロールコライダー再サイズ関数.
	/// </summary>
	private void ColliderReSize()
	{
		// Each call adds 140 to the height and moves the center down 10: from 204 and 50, one row
		// gives 344 and 40, two rows give 484 and 30.
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		// Grows the size for the row just added first and applies it afterwards, so the collider
		// covers that row.
		BoxColliderSizeY        += BOXCOLLIDER_SIZEUP_NUM;
		BoxColliderCenterY		-= 10;
		boxCollider.size         = new Vector3(BOXCOLLIDER_SIZE_X, BoxColliderSizeY, 0);
		boxCollider.center       = new Vector3(BOXCOLLIDER_CENTER_X, BoxColliderCenterY, 0);
	}
	
	/// <summary>
	/// 加算リストの生成.
	/// </summary>
	private void CreateList(List<ArenaRanking.AwardData> _list)
	{
		int itemCount = 0;										// 画像描画用カウント
		int playerCount = 0;									// プレイヤー画像描画用カウント
		bool Flag = false;										// 汎用アイテムで分岐させるためのフラグ
		float listPos = ADD_LIST_POSITION_Y;					// ポジション用の座標取得
		
		// 汎用アイテムか選手画像描画用カウントをセットするためリスト番号[0]をキーとして使う
		if(_list[0].item_id != 0){
			playerCount = PLAYER_COUNT;							// アイテムが先頭だった場合は選手なしとしてプレイヤーのカウントをセットする
		}else if(_list[0].player_id != 0){
			itemCount = ITEM_COUNT;								// プレイヤーが先頭だった場合はアイテムのカウントをセットする
			Flag = true;										// フラグON
		}
		
		//-----------【装備品画像生成】-------------
		InventorySlot[] Slots = new InventorySlot[ITEM_COUNT];  
		
		for( int i = 0; i < ITEM_COUNT; ++i )					// 汎用アイテムカウント
		{
			// These slots belong to this object's own cells and are used only when equipment lands
			// in this row.
			var obj = NGUITools. AddChild( ItemSprite[ i ].gameObject, InventorySlot ) ;
			obj.name = "InventoryItem";
			InventorySlot slot = obj.GetComponent<InventorySlot>();
			slot.SetSlotSize(63, 63);
			slot.SetSlotPos(0, 0);
			slot.SetFrameVisible(false);
			slot.SetVisible(false);
			slot.SetDisable( false ) ;
			slot.SetButtonScale ( false ) ;
			
			Slots[i] = slot;
		}
		
		// 登録されている数だけ分岐させてインスタンスを追加
		for(int i = 0; i < _list.Count; i++){
			// アイテム生成:要素の間隔を合わせるためにアイテム前の要素が選手かつ先頭要素の場合はインスタンス作成する
			if(_list[i].player_id != 0 && PLAYER_COUNT == playerCount ){
				
				// The field is overwritten by each clone, so the next row is cloned from the
				// previous one, cells and slots included, and the Flag branches below fill the
				// latest row.
				AddListObject = (GameObject)GameObject.Instantiate( AddListObject );
				AddListObject.SetActive( true );
				
				ArenaRankingListGradeAddItem tmpList = AddListObject.GetComponent<ArenaRankingListGradeAddItem>();
				
				tmpList.InitializePlayer( _list[i].player_id, _list[i].count );
				AddListObject.transform.parent	    = gameObject.transform;
				AddListObject.transform.localPosition   = new Vector3(0, listPos, 0);
				AddListObject.transform.localScale      = Vector3.one;
				listPos += ADD_LIST_POSITION_Y;
				ColliderReSize();
			}
			// アイテム生成:汎用アイテムの行が埋まっている場合は新しい行を作成
			else if((_list[i].item_id != 0 || _list[i].inventory_category_id != 0) && ITEM_COUNT == itemCount){
				AddListObject = (GameObject)GameObject.Instantiate( AddListObject );
				AddListObject.SetActive( true );
				Flag = true;
				itemCount = 0;
				
				ArenaRankingListGradeAddItem tmpList = AddListObject.GetComponent<ArenaRankingListGradeAddItem>();
				// With itemCount 0 this clears every carried-over sprite except cell 0, plus all
				// labels.
				tmpList.NotActiveItems(itemCount);
				
				
				if (IsInitInventories)
				{
					tmpList.InitInventoryIcons();
					IsInitInventories = false;
				}
				else
				{
					tmpList.SetInventoryIcons();
				}
				
				if(_list[i].item_id != 0){
					tmpList.InitializeItem( _list[i], itemCount );
				}
				else if(_list[i].inventory_category_id != 0){
					tmpList.InitializeInventory( _list[i], itemCount );
				}
				
				AddListObject.transform.parent	    = gameObject.transform;
				AddListObject.transform.localPosition   = new Vector3(0, listPos, 0);
				AddListObject.transform.localScale      = Vector3.one;
				listPos += ADD_LIST_POSITION_Y;
				ColliderReSize();
				
				itemCount ++;
			}
			// アイテム生成
			else if(_list[i].item_id != 0 && ITEM_COUNT != itemCount){
				// 汎用アイテムのintanceを作成しているフラグが立っていたら作成したインスタンスを操作
				if(Flag){
					ArenaRankingListGradeAddItem tmpList = AddListObject.GetComponent<ArenaRankingListGradeAddItem>();
					if(_list[i].item_id != 0){
						tmpList.InitializeItem( _list[i], itemCount );
					}
					else if(_list[i].inventory_category_id != 0){
						tmpList.InitializeInventory( _list[i], itemCount );
					}
				}
				// フラグが立っていないときは作成
				else{
					// Same drawing as ArenaRankingListGradeAddItem.InitializeItem, applied to this
					// object's own cells.
					ItemObject.SetActive( true );
					
					ItemSprite[ itemCount ].enabled = true;
					CntLabel[ itemCount ].enabled = true;
					
					DataBase.ItemData tmpItemData = DataBase.Items.Get( _list[i].item_id );
					
					CntLabel[ itemCount ].text = string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"),string.Empty,  _list[i].count.ToString());
					
					string strConst = DataBase.GameConstants.Get ("ITEM_ICON_CHANGE").stringValue;
					if( "0" == strConst ) {
						ItemUtility.UpdateItemIcon(ItemSprite[ itemCount ], DataBase.Items.Get( _list[i].item_id ).icon);
						ItemEffectLabel[ itemCount ].enabled = false;
					} else {
						switch( tmpItemData.effect_id ) {
						case	ItemUtility.ActEffectId.Exp:					// 管理画面でEXPで絞り込んだ場合
							ItemUtility.UpdateItemIcon(ItemSprite[ itemCount ], "item_icon12_exp0");
							ItemEffectLabel[ itemCount ].enabled = true;
							ItemEffectLabel[ itemCount ].text = string.Format(DataBase.TextResources.Change("COMMON_COUNT_PLUS"),tmpItemData.effect_value);
							break;
						case	ItemUtility.ActEffectId.Recovery_Energy:		// 管理画面でビタミンで絞り込んだ場合
							ItemUtility.UpdateItemIcon(ItemSprite[ itemCount ], "item_icon13_lv0");
							ItemEffectLabel[ itemCount ].enabled = true;
							ItemEffectLabel[ itemCount ].text = string.Format(DataBase.TextResources.Change("COMMON_COUNT_PLUS"),tmpItemData.effect_value);
							break;
						default:
							ItemUtility.UpdateItemIcon(ItemSprite[ itemCount ], DataBase.Items.Get( _list[i].item_id ).icon);
							ItemEffectLabel[ itemCount ].enabled = false;
							break;
						}
					}
				}
				itemCount ++;
			}
			// 装備品生成
			else if(_list[i].inventory_category_id != 0 && ITEM_COUNT != itemCount)
			{
				// 汎用アイテムのintanceを作成しているフラグが立っていたら作成したインスタンスを操作
				if(Flag){
					ArenaRankingListGradeAddItem tmpList = AddListObject.GetComponent<ArenaRankingListGradeAddItem>();
					if(_list[i].item_id != 0){
						tmpList.InitializeItem( _list[i], itemCount );
					}
					else if(_list[i].inventory_category_id != 0){
						tmpList.InitializeInventory( _list[i], itemCount );
					}
				}
				else {
					// Draws into this object's own cell through the local Slots made above; a
					// missing shoe or spray record only logs and leaves the slot hidden.
					ItemObject.SetActive( true );
						
					ItemSprite[ itemCount ].enabled = false;
					CntLabel[ itemCount ].enabled = true;
						
					CntLabel[ itemCount ].text = string.Format(DataBase.TextResources.Change("COMMON_ITEM_NUMBER"), string.Empty, _list[i].count.ToString());
					
					switch(_list[i].inventory_category_id)
					{
					case 1: // 装備：シューズ
						DataBase.ShoesData shoesData = DataBase.Shoes.Get( _list[i].inventory_value_id );
						if( shoesData == null ) {
							Debug.LogWarning( "<color=yellow>該当するシューズデータが存在しない。（inventory_value_id : " + _list[i].inventory_value_id + "）</color>" );
							break;
						}
						Slots[itemCount].SetIcon( InventoryIconManager.IconType.Shoes, shoesData.image_id);
						Slots[itemCount].SetRarity( (InventorySlot.RarityType)shoesData.rarity );
						Slots[itemCount].SetFrameVisible( true ) ;
						Slots[itemCount].SetVisible( true ) ;
						break;
					
					case 2: // 装備：スプレー
						DataBase.SprayData sprayData = DataBase.Sprays.Get( _list[i].inventory_value_id );
						if( sprayData == null ) {
							Debug.LogWarning( "<color=yellow>該当するスプレーデータが存在しない。（inventory_value_id : " + _list[i].inventory_value_id + "）</color>" );
							break;
						}
						
						int sprayIconNo;
						if( int.TryParse( sprayData.icon_file, out sprayIconNo ) == false ) {
							sprayIconNo = 0;
						}
						Slots[itemCount].SetIcon( InventoryIconManager.IconType.Spray, sprayIconNo);
						Slots[itemCount].SetRarity( (InventorySlot.RarityType)sprayData.rarity );
						Slots[itemCount].SetFrameVisible( true ) ;
						Slots[itemCount].SetVisible( true ) ;
						break;
						
					default :
						Debug.Log("<color=red>装備品カテゴリが存在しません(" + _list[i].inventory_category_id + ")</color>");
						break;
					}
				}
				itemCount ++;
			}
			else if( _list[ i ].player_id != 0 && playerCount == 0){
				playerCount = PLAYER_COUNT;
				SetPlayer(_list[0].player_id , _list[0].count);
			}
		}
	}
}
