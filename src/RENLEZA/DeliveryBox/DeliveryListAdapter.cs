/*
 * Turns delivery box entries from the network into list rows. The Add methods wrap each item,
 * player or inventory entry in a ListItem with a tab type and pass it to AddListItem.
 * CreateListContent, the ListAdapter override, picks a prefab by tab type and instantiates it. It
 * then lets the instance's DeliveryListItem fill itself from the stored payload. A row whose
 * component is missing or whose setup returns false is logged and destroyed, and null is returned
 * in its place. Rows that succeed are placed under the content object at its origin with unit
 * scale. SetNoItemsLabel shows or hides the empty-list label.
 */
using UnityEngine;
using RENLEZA.DeliveryBox;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 受け取りボックスのリストアダプター。
	/// </summary>
	public sealed class DeliveryListAdapter : ListAdapter<DeliveryListAdapter.ListItem>
	{
		/// <summary>
		/// リストアイテム。
		/// </summary>
		public class ListItem
		{
			/// <summary>
			/// Decides which payload field is read and which prefab builds the row. AddDeliveryItem
			/// never sets it, so item rows get the enum's default value.
			/// </summary>
			public TabType tabType;
			/// <summary>
			/// 受け取りボックスID。
			/// </summary>
			public long deliveryId;
			/// <summary>
			/// 受け取りボックスのアイテム。
			/// </summary>
			public Network.DeliveryBoxItemData boxItem;
			/// <summary>
			/// 受け取りボックスの選手。
			/// </summary>
			public Network.DeliveryBoxPlayerData boxPlayer;
			/// <summary>
			/// 受け取りボックスの装備品。
			/// </summary>
			public Network.DeliveryBoxInventoryItemData boxAccessory;
		}

		//----------------------------------------------------------
		// インスペクタ設定項目
		//----------------------------------------------------------
		[SerializeField, Header("★パラメータ"), Tooltip("【必須】")]
		private DeliveryBoxScene m_scene;

		[SerializeField, Tooltip("【必須】表示項目が何も無い時に表示するラベルを指定します。")]
		private UILabel m_noItemsLabel;

		[SerializeField, Header("★ プレハブ"), Tooltip("【必須】受け取りボックス内アイテムを表示するUIのプレハブを指定します。")]
		private GameObject m_listItemPrefab;

		[SerializeField, Tooltip("【必須】受け取りボックス内選手を表示するUIのプレハブを指定します。")]
		private GameObject m_listPlayerPrefab;

		[SerializeField, Tooltip("【必須】受け取りボックス内装備品を表示するUIのプレハブを指定します。")]
		private GameObject ListAccessoryPrefab;

		[SerializeField, Tooltip("【必須】受け取りボックス内メダルを表示するUIのプレハブを指定します。")]
		private GameObject ListMedalPrefab;


		//----------------------------------------------------------
		// methods
		//----------------------------------------------------------
		/// <summary>
		/// アイテムを追加。
		/// </summary>
		public bool AddDeliveryItem(Network.DeliveryBoxItemData boxItem)
		{
			// The id is turned into a string and parsed back to long, so a value that does not
			// parse as an integer throws FormatException before anything is added.
			return AddListItem(new ListItem
			{
				deliveryId = long.Parse(boxItem.user_delivery_box_item_id.ToString()),
				boxItem = boxItem
			});
		}

		/// <summary>
		/// 選手を追加。
		/// </summary>
		public bool AddDeliveryPlayer(Network.DeliveryBoxPlayerData boxPlayer)
		{
			return AddListItem(new ListItem
			{
				tabType = TabType.Players,
				deliveryId = long.Parse(boxPlayer.user_delivery_box_player_id.ToString()),
				boxPlayer = boxPlayer
			});
		}

		/// <summary>
		/// 装備品を追加。
		/// </summary>
		public bool AddDeliveryAccessory(Network.DeliveryBoxInventoryItemData _boxAcessory)
		{
			// The inventory id is already a string and is parsed directly, so a non-numeric id
			// throws FormatException here. Every row added through this method is tagged
			// Accessories, whatever its category, and none of the Add methods tag a row as Medals.
			return AddListItem(new ListItem
			{
				tabType = TabType.Accessories,
				deliveryId = long.Parse(_boxAcessory.user_delivery_box_inventory_item_id),
				boxAccessory = _boxAcessory
			});
		}

		//----------------------------------------------------------
		// ListAdapter members
		//----------------------------------------------------------
		/// <summary>
		/// コンテンツ作成。
		/// </summary>
		public override GameObject CreateListContent(GameObject content, ListItem item)
		{
			GameObject obj = null;

			// Each case passes only the payload field that its Add method filled. An unrecognised
			// tab type leaves obj null, so no row is created.
			switch (item.tabType)
			{
				case TabType.Items:
					obj = CreateDeliveryItemObject(item.boxItem, item.tabType);
					break;
				case TabType.Players:
					obj = CreateDeliveryPlayerObject(item.boxPlayer, item.tabType);
					break;
				case TabType.Accessories:
					obj = CreateDeliveryAccessoryObject(item.boxAccessory, item.tabType);
					break;
				case TabType.Medals:
					// Medal rows read the boxAccessory field because medals arrive as the same
					// inventory item type as accessories.
					obj = CreateDeliveryMedalObject(item.boxAccessory, item.tabType);
					break;
				default:
					break;
			}

			// A failed setup has already logged the error and destroyed the instance, so only null
			// reaches the caller.
			if (obj == null)
				return null;

			// Setting transform.parent keeps the world position, so the local position and scale
			// are reset after reparenting to put the row at the content origin with unit scale.
			obj.transform.parent = content.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			return obj;
		}

		/// <summary>
		/// 受け取りボックス アイテム項目の作成。
		/// </summary>
		GameObject CreateDeliveryItemObject(Network.DeliveryBoxItemData item, TabType _tabType)
		{
			var obj = Instantiate(m_listItemPrefab) as GameObject;
			obj.SetActive(true);

			var listItem = obj.GetComponent<DeliveryListItem>();
			// Setup returns false when the master data lookup fails. The null check covers prefabs
			// that have no DeliveryListItem component.
			if (listItem != null && listItem.SetupForDeliveryItem(m_scene, item, _tabType))
			{
				return obj;
			}

			Debug.LogError("<color=red>アイテム項目の作成に失敗 (" + item + ")\n項目には DeliveryListItem が必要です！</color>");

			// Removes the half-built instance so that a failed row is not left in the scene
			// without a parent.
			Destroy(obj);

			return null;
		}

		/// <summary>
		/// 受け取りボックス 選手項目の作成。
		/// </summary>
		GameObject CreateDeliveryPlayerObject(Network.DeliveryBoxPlayerData player, TabType _tabType)
		{
			var obj = Instantiate(m_listPlayerPrefab) as GameObject;

			var listItem = obj.GetComponent<DeliveryListItem>();
			if (listItem != null && listItem.SetupForDeliveryPlayer(m_scene, player, _tabType))
			{
				return obj;
			}

			Debug.LogError("<color=red>選手項目の作成に失敗 (" + player + ")\n項目には DeliveryListItem が必要です！</color>");

			Destroy(obj);

			return null;
		}

		/// <summary>
		/// 受け取りBOXの装備品を生成する。
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="_tabType">tabType.</param>
		GameObject CreateDeliveryAccessoryObject(Network.DeliveryBoxInventoryItemData item, TabType _tabType)
		{
			var obj = Instantiate(ListAccessoryPrefab) as GameObject;
			obj.SetActive(true);

			var listItem = obj.GetComponent<DeliveryListItem>();
			if (listItem != null && listItem.SetupForDeliveryAccessory(m_scene, item, _tabType))
			{
				return obj;
			}

			Debug.LogError("<color=red>アイテム項目の作成に失敗 (" + item + ")\n項目には DeliveryListItem が必要です！</color>");

			Destroy(obj);

			return null;
		}

		/// <summary>
		/// Creates the delivery medal object.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="_tabType">tabType.</param>
		GameObject CreateDeliveryMedalObject(Network.DeliveryBoxInventoryItemData item, TabType _tabType)
		{
			var obj = Instantiate(ListMedalPrefab) as GameObject;
			obj.SetActive(true);

			var listItem = obj.GetComponent<DeliveryListItem>();
			if (listItem != null && listItem.SetupForDeliveryMedal(m_scene, item, _tabType))
			{
				return obj;
			}

			Debug.LogError("<color=red>アイテム項目の作成に失敗 (" + item + ")\n項目には DeliveryListItem が必要です！</color>");

			Destroy(obj);

			return null;
		}


		//----------------------------------------------------------
		// methods
		//----------------------------------------------------------

		public void SetNoItemsLabel(bool show, string text = "")
		{
			Debug.Log("<color=gray>無アイテムラベルの設定: " + show + ", '" + text + "'</color>");

			// Visibility always follows show, but the text changes only when showing, so hiding
			// keeps whatever text was there before.
			m_noItemsLabel.gameObject.SetActive(show);
			if (show)
			{
				m_noItemsLabel.text = text;
			}
		}
	}
}
