/*
 * Fills one login-bonus panel with a title, a description and one name label plus one icon per
 * reward. The first reward overwrites the template label and icon in place. Each later reward
 * clones those templates into the name and icon grids. After filling, repositioning runs as a
 * chain: the name grid first, then the icon grid, then the caller's callback. getBonusHeight
 * measures the panel height from the grids.
 */
using UnityEngine;


namespace LoginBonus
{
	public class LoginBonusItem : MonoBehaviour
	{
		// タイトル
		[SerializeField][Header("タイトル")]
		private UILabel title;
		
		// ログインボーナスの詳細
		[SerializeField][Header("ログインボーナスの詳細")]
		private UILabel description;

		// アイテム名のベース
		[SerializeField][Header("アイテム名のベース")]
		private UILabel itemName;

		// アイテムアイコンのベース
		[SerializeField][Header("アイテムアイコンのベース")]
		private UITexture itemIcon;

		// アイテムのアイコンを管理するグリッド
		[SerializeField][Header("アイテムのアイコンを管理するグリッド")]
		private UIGrid iconGrid;
		
		// アイテムの名前を管理するグリッド
		[SerializeField][Header("アイテムの名前を管理するグリッド")]
		private UIGrid nameGrid;
		
		/**
		 * ログインボーナスアイテム
		 * 
		 * @brief ログインボーナスの内容を定義します
		 * @param _title タイトル
		 * @param _desc コメント
		 * @param _items ログインボーナスデータ
		 * @param _callback 配置完了時のコールバック
		 * @return なし
		 */
		public void Setup(string _title,string _desc,LoginBonus.LoginBonusData[] _items,System.Action _callback)
		{
			title.text = _title;
			description.text = _desc;
			
			for(int i = 0;i < _items.Length;i++)
			{
				// Passes true for entry 0 only, so the first reward reuses the template and the
				// rest are cloned.
				if(_items[i].isPlayer )
				{
					AddItem(_items[i].player, _items[i].num, (i == 0));
				}
				else
				{
					AddItem(_items[i].item, _items[i].num, (i == 0));
				}
			}
			
			// The caller's callback runs only after the icon grid has finished repositioning.
			iconGrid.onReposition = ()=>{
				_callback();
			};
			
			// Chains the two grids so that laying out the names also lays out the icons.
			nameGrid.onReposition = iconGrid.Reposition;
			
			// Starts the chain: names, then icons, then the callback.
			nameGrid.Reposition();
		}
		
		/**
		 * アイテムの追加
		 * 
		 * @brief アイテムの名前とアイコンを作成して、グリッドに追加します
		 * @param _item アイテムデータ
		 * @param num 個数
		 * @param _baseOverWrite ベースに上書きするかどうかのフラグ
		 * @return なし
		 */
		private void AddItem(DataBase.ItemData _item,int num,bool _baseOverWrite = false)
		{
			
			if(_baseOverWrite)
			{
				// ベースを上書きする場合
				itemName.text = string.Format("[ff9900]{0}×{1}[-]",_item.name,num);
				ItemUtility.UpdateItemIcon(itemIcon,_item.icon);
				
				return;
			}
			
			// Clones the template, which already shows the first reward because entry 0 is written
			// before any clone.
			GameObject copyName = Instantiate(itemName.gameObject) as GameObject;
			GameObject copyIcon = Instantiate(itemIcon.gameObject) as GameObject;
			
			copyName.transform.parent = nameGrid.transform;
			copyIcon.transform.parent = iconGrid.transform;
			
			// Resets the local transform after reparenting, because assigning transform.parent
			// keeps the world transform.
			copyIcon.transform.localPosition = copyName.transform.localPosition = Vector3.zero;
			copyIcon.transform.localRotation = copyName.transform.localRotation = Quaternion.identity;
			copyIcon.transform.localScale = copyName.transform.localScale = Vector3.one;
			
			// Uses NGUI color markup around "name×count": a count of 3 shows as name×3 in orange.
			copyName.GetComponent<UILabel>().text = string.Format("[ff9900]{0}×{1}[-]",_item.name,num);
			
			ItemUtility.UpdateItemIcon(copyIcon.GetComponent<UITexture>(), _item.icon);
		}
		
		/**
		 * プレイヤーの追加
		 * 
		 * @brief プレイヤーの名前とアイコンを作成して、グリッドに追加します
		 * @param _player プレイヤーデータ
		 * @param num 個数
		 * @param _baseOverWrite ベースに上書きするかどうかのフラグ
		 * @return なし
		 */
		private void AddItem(DataBase.PlayerData _player,int num,bool _baseOverWrite = false)
		{
			// ICONを母選手の顔画像にする
			const string ITEM_ICON_PLAYER = "item_icon00_player";
			
			if(_baseOverWrite)
			{
				// ベースを上書きする場合
				itemName.text = string.Format("[ff9900]{0}×{1}[-]",_player.name,num);
				ItemUtility.UpdateItemIcon(itemIcon,ITEM_ICON_PLAYER);
				
				return;
			}
			
			GameObject copyName = Instantiate(itemName.gameObject) as GameObject;
			GameObject copyIcon = Instantiate(itemIcon.gameObject) as GameObject;
			
			copyName.transform.parent = nameGrid.transform;
			copyIcon.transform.parent = iconGrid.transform;
			
			copyIcon.transform.localPosition = copyName.transform.localPosition = Vector3.zero;
			copyIcon.transform.localRotation = copyName.transform.localRotation = Quaternion.identity;
			copyIcon.transform.localScale = copyName.transform.localScale = Vector3.one;
			
			copyName.GetComponent<UILabel>().text = string.Format("[ff9900]{0}×{1}[-]",_player.name,num);
			
			// Sets the generic player icon, then puts the face texture on the first UITexture
			// found. GetComponentInChildren checks the copy itself first. The template path above
			// sets no face.
			ItemUtility.UpdateItemIcon(copyIcon.GetComponent<UITexture>(), ITEM_ICON_PLAYER);
			
			// 顔画像を差し込む
			copyIcon.GetComponentInChildren<UITexture>().mainTexture = 
				TextureManager.GetFaceTexturePlayer(_player.player_id, _player.original_team_id, true, false, false, true, 256, 256);
		}
		
		/**
		 * ボーナスの縦幅を求める
		 * 
		 * @brief ログインボーナス１つのオブジェクトの縦幅を返す
		 * @param _offset 表示幅の余白
		 * @return オブジェクトの高さ
		 */
		public float getBonusHeight(float _offset = 18)
		{
			// Fits box colliders to the widget bounds of each grid and disables them at once, only
			// to read their sizes.
			var copyIconWindget = NGUITools.AddWidgetCollider(iconGrid.gameObject);
			var copyNameWindget = NGUITools.AddWidgetCollider(nameGrid.gameObject);
			
			copyIconWindget.enabled = false;
			copyNameWindget.enabled = false;
			
			// Half the icon height plus the name grid height plus the offset: an icon 100 high,
			// names 60 high and the default offset 18 give 128.
			return (itemIcon.height * 0.5f) + copyNameWindget.size.y + _offset;
		}
	}
}
