/*
 * Drives a single delivery box row. Each Setup method looks up master data for an item, player or
 * inventory entry and returns false if none is found. On success it fills the row's window
 * component, name, date and reason line, expiry text and receive state, and remembers which
 * payload the row holds. Assigning ReceiveState redraws the buttons and hides the expiry label
 * once the entry has been received. The click handlers send the stored id to the scene's Model, as
 * a string id for inventory rows and an integer id for all other rows, and do nothing while the
 * Model is communicating. Because the handlers read Scene and the stored payload, a setup must
 * succeed before any click is handled.
 */
using System;
using System.Linq;
using UnityEngine;
using RENLEZA.DeliveryBox;
using Network;

namespace RENLEZA.DeliveryBox
{
	/// <summary>
	/// 受け取りボックス一覧項目。
	/// プレハブに似せて，実際に選手データを叩き込む事によって，画面を切り替える事に動的生成する必要性を失した。
	/// </summary>
	[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
	public class DeliveryListItem : MonoBehaviour
	{
		/// <summary>
		/// After a successful item, player, shoes or spray setup, exactly one of these three
		/// payload fields is non-null, because each of those setups clears the other two.
		/// </summary>
		private Network.DeliveryBoxItemData m_deliveryItem;
		private Network.DeliveryBoxPlayerData m_deliveryPlayer;
		private Network.DeliveryBoxInventoryItemData InventoryItem;

		[SerializeField, Header("UI"), Tooltip("【必須】受け取りボックスアイテムのレアリティを表示するラベルを指定します。")]
		private UILabel RarityLabel;

		[SerializeField, Tooltip("【必須】受け取りボックスアイテムの名前を表示するラベルを指定します。")]
		private UILabel m_nameLabel;

		[SerializeField, Tooltip("【必須】受け取りボックスアイテムの説明を表示するラベルを指定します。")]
		private UISprite m_descSprite;

		[SerializeField, Tooltip("【必須】受け取りボックスアイテムの説明を表示するラベルを指定します。")]
		private UILabel m_descDate;

		[SerializeField, Tooltip("【必須】受け取りボックスアイテムの説明を表示するラベルを指定します。")]
		private UILabel m_descReason;

		[SerializeField, Tooltip("【必須】受け取り期限を表示するラベルを指定します。")]
		private UILabel m_expireDateLabel;

		[SerializeField, Tooltip("【必須】受け取るボタンを指定します。")]
		private UIButton m_acquireButton;

		[SerializeField, Tooltip("移籍ボタンを指定します。")]
		private UIButton m_transferButton;

		[SerializeField, Tooltip("デバッグ用。")]
		private UILabel m_debugIdLable;


		[SerializeField]
		private UISprite mPositionSprite;

		[SerializeField]
		private UILabel mLevelLabel;


		/// <summary>
		/// アイテム項目か選手項目か。
		/// </summary>
		private TabType Tab = TabType.Items;

		/// <summary>
		/// Integer id used by item and player rows for acquire and transfer requests. It stays -1
		/// until a setup assigns it.
		/// </summary>
		int m_deliveryId = -1;

		ReceiveState m_receiveState = ReceiveState.Unknown;
		/// <summary>
		/// String id for inventory rows. OnClickAcquire sends it instead of DeliveryId when Tab is
		/// Accessories, and only the shoes and spray setups change Tab.
		/// </summary>
		private string DeliveryItemId = string.Empty;



		/// <summary>シーン。</summary>
		public DeliveryBoxScene Scene { get; private set; }

		/// <summary>受け取りボックスのユニークID。</summary>
		public int DeliveryId
		{
			get { return m_deliveryId; }
			set
			{
				m_deliveryId = value;
				// Both id setters write to the same debug label, so it shows whichever id was
				// assigned last, and only while that label is active.
				if (m_debugIdLable != null && m_debugIdLable.gameObject.activeSelf)
				{
					m_debugIdLable.text = string.Format("#{0}", value);
				}
			}
		}

		public string UserDeliveryBoxInventoryItemId
		{
			get { return DeliveryItemId; }
			set
			{
				DeliveryItemId = value;
				if (m_debugIdLable != null && m_debugIdLable.gameObject.activeSelf)
				{
					m_debugIdLable.text = string.Format("#{0}", value);
				}
			}
		}

		public ReceiveState ReceiveState
		{
			get { return m_receiveState; }
			private set
			{
				// Every assignment redraws the button row at once, so the button fields must be
				// wired before any setup runs.
				m_receiveState = value;
				RefreshReceiveState();
			}
		}

		/// <summary>アイテム名。</summary>
		public string Name
		{
			get { return m_nameLabel.text; }
			private set { m_nameLabel.text = value; }
		}

		/// <summary>説明。</summary>
		public string DescriptionDate
		{
			get { return m_descDate.text; }
			private set { m_descDate.text = value; }
		}

		public string DescriptionText
		{
			get { return m_descReason.text; }
			private set
			{
				// Works out the width left for the reason text from label positions inside the
				// description sprite. For example, with a sprite width of 400, sX is 200; a date
				// label at x -150 gives prefixW 50; a reason label at x 20 gives postfixW 400 - 50
				// - 220 = 130.
				var sX = m_descSprite.width / 2f;
				var prefixW = sX - Mathf.Abs(m_descDate.gameObject.transform.localPosition.x);
				var postfixW = m_descSprite.width - prefixW - (m_descReason.gameObject.transform.localPosition.x + sX);

				// ResizeFreely lets the label take the natural width of its text, so the
				// measurement below sees the whole string.
				m_descReason.overflowMethod = UILabel.Overflow.ResizeFreely;

				m_descReason.text = value;
				// Refreshing after the text is set makes drawingDimensions reflect the new string.
				m_descReason.UpdateNGUIText();

				var scale = Vector3.one;
				// Squeezes only horizontally and never stretches. A drawn right edge of 260
				// against postfixW 130 gives a scale of 0.5, while shorter text keeps a scale of
				// 1.
				scale.x = Mathf.Min(1f, postfixW / m_descReason.drawingDimensions.z);
				m_descReason.transform.localScale = scale;
			}
		}

		/// <summary>受け取り期限。</summary>
		public string ExpireText
		{
			get { return m_expireDateLabel.text; }
			private set { m_expireDateLabel.text = value; }
		}

		DateTime _expireDate;
		/// <summary>受け取り期限。</summary>
		public DateTime ExpireDate
		{
			get { return _expireDate; }
			private set { _expireDate = value; }
		}

		public override string ToString()
		{
			var sType = this.GetType();
			// Indexes 1 and 2 insert literal braces. Index 3 and 4 print the item and player
			// payloads, and index 7 joins the date and reason text.
			return string.Format("{0} {1} #{5} {6} : {7} ({8}) {2}\n{3}{4}",
				sType.Name, '{', '}', m_deliveryItem, m_deliveryPlayer, DeliveryId, Name, DescriptionDate + DescriptionText, ReceiveState);
		}

		/// <summary>
		/// アイテムの紹介。
		/// </summary>
		public bool SetupForDeliveryItem(DeliveryBoxScene scene, Network.DeliveryBoxItemData item, TabType _tabType)
		{
			// A null payload throws, while missing master data only logs a warning and returns
			// false, which makes the adapter destroy the row.
			if (item == null)
				throw new ArgumentNullException("item");

			var item_data = DataBase.Items.Get(item.item_id);
			if (item_data == null)
			{
				Debug.LogWarning("<color=yellow>該当するアイテムデータが存在しない。（item_id : " + item.item_id + "）</color>");
				return false;
			}

			// The prefab must carry an ItemWindow, since the result of GetComponent is used
			// without a null check.
			GetComponent<ItemWindow>().Setup(item_data);

			Scene = scene;
			DeliveryId = item.user_delivery_box_item_id;
			// The raw count is passed here, so any count of 0 or more is shown, including "x1".
			SetupName(DataBase.ItemNames.Change(item.item_id), item.cnt);
			SetupDesciption(item.created_at_time, item.reason_id);
			if (item.IsExpireInfinity())
			{
				SetupReceiptExpireInfinity();
			}
			else
			{
				SetupReceiptExpire(item.expires_at_time);
			}
			// The server's state number is cast straight to ReceiveState, and the setter redraws
			// the buttons at once.
			ReceiveState = (ReceiveState)item.state;
			m_deliveryItem = item;
			m_deliveryPlayer = null;
			InventoryItem = null;

			return true;
		}

		/// <summary>
		/// 選手の紹介。
		/// </summary>
		public bool SetupForDeliveryPlayer(DeliveryBoxScene scene, Network.DeliveryBoxPlayerData player, TabType _tabType)
		{
			if (player == null)
				throw new ArgumentNullException("player");

			var player_data = DataBase.Players.Get(player.player_id);
			if (player_data == null)
			{
				Debug.LogWarning("<color=yellow>該当する選手データが存在しない。（player_id : " + player.player_id + "）</color>");
				return false;
			}

			GetComponent<PlayerWindow>().Setup(player_data);

			if (mPositionSprite != null)
			{
				mPositionSprite.spriteName = PlayerDataUtility.GetPositionIconName(player_data.position_id_main);
			}

			if (mLevelLabel != null)
			{
				var rarity_data = DataBase.Rarities.Get(player_data.rarity_id);
				// Shows the level prefix, then the player's level over the maximum level of the
				// player's rarity. For example, level 12 with a rarity capped at 50 gives the
				// prefix followed by "12 / 50".
				mLevelLabel.text = DataBase.TextResources.Change("COMMON_LV") + player.level.ToString() + " / " + rarity_data.max_level.ToString();
			}

			Scene = scene;
			DeliveryId = player.user_delivery_box_player_id;
			SetupDesciption(player.created_at_time, player.reason_id);
			if (player.IsExpireInfinity())
			{
				SetupReceiptExpireInfinity();
			}
			else
			{
				SetupReceiptExpire(player.expires_at_time);
			}
			ReceiveState = (ReceiveState)player.state;
			m_deliveryItem = null;
			m_deliveryPlayer = player;
			InventoryItem = null;

			return true;
		}

		/// <summary>
		/// 受け取りBOXの装備品をセットアップする。
		/// </summary>
		public bool SetupForDeliveryAccessory(DeliveryBoxScene _scene, Network.DeliveryBoxInventoryItemData _item, TabType _tabType)
		{
			if (_item == null) {
				
				throw new ArgumentNullException("accessory");
			}

			bool result = false;
			// Only the shoes and spray categories can produce a row. Ball, Gospel and unknown
			// categories return false, so the adapter discards those rows.
			switch (_item.delivery_category_id) {
					case DeliveryCategory.Shoes:
						result = SetupForDeliveryShoes (_scene, _item, _tabType);
						break;

					case DeliveryCategory.Spray:
					result = SetupForDeliverySpray (_scene, _item, _tabType);
						break;

					case DeliveryCategory.Ball:
						return false;

					case DeliveryCategory.Gospel:
				return false;

					default:
						Debug.LogWarning("<color=yellow>該当する種別が存在しない。（delivery_category_id : " + _item.delivery_category_id + "）</color>");
						return false;
			}

			return result;
		}

		/// <summary>
		/// 受け取りBOXのシューズデータをアタッチする。
		/// </summary>
		public bool SetupForDeliveryShoes(DeliveryBoxScene _scene, Network.DeliveryBoxInventoryItemData _item, TabType _tabType)
		{
			DataBase.ShoesData item_data = DataBase.Shoes.Get(_item.delivery_value_id);
			if (item_data == null)
			{
				Debug.LogWarning("<color=yellow>該当するシューズデータが存在しない。（delivery_value_id : " + _item.delivery_value_id + "）</color>");
				return false;
			}


			GetComponent<ItemWindow>().Setup(item_data);

			Scene = _scene;
			UserDeliveryBoxInventoryItemId = _item.user_delivery_box_inventory_item_id;
			SetupShoesRarity(_item);
			// A count of 0 or 1 becomes -1, so SetupName shows the bare name. A count of 3 gives
			// "name x3".
			SetupName(DataBase.ShoesNames.Change(_item.delivery_value_id), _item.count <= 1 ? -1 : _item.count);
			SetupDesciption(_item.created_date, _item.reason_id);
			Debug.Log(_item.created_date);
			Debug.Log(_item.updated_date);
			if (_item.IsExpireInfinity())
			{
				SetupReceiptExpireInfinity();
			}
			else
			{
				SetupReceiptExpire(_item.expires_at_time);
			}

			ReceiveState = (ReceiveState)_item.state;
			m_deliveryItem = null;
			m_deliveryPlayer = null;
			InventoryItem = _item;
			// Setting Tab here, and in the spray setup, is what routes acquire clicks to the
			// string inventory id.
			Tab = _tabType;

			return true;
		}

		/// <summary>
		/// 受け取りBOXの日焼け止めデータをアタッチする。
		/// </summary>
		public bool SetupForDeliverySpray(DeliveryBoxScene _scene, Network.DeliveryBoxInventoryItemData _item, TabType _tabType)
		{
			DataBase.SprayData item_data = DataBase.Sprays.Get(_item.delivery_value_id);
			if (item_data == null)
			{
				Debug.LogWarning("<color=yellow>該当するスプレーデータが存在しない。（delivery_value_id : " + _item.delivery_value_id + "）</color>");
				return false;
			}


			GetComponent<ItemWindow>().Setup(item_data);

			Scene = _scene;
			UserDeliveryBoxInventoryItemId = _item.user_delivery_box_inventory_item_id;
			SetupSprayRarity(_item);
			SetupName(DataBase.SprayNames.Change(_item.delivery_value_id), _item.count <= 1 ? -1 : _item.count);
			SetupDesciption(_item.created_date, _item.reason_id);

			Debug.Log(_item.created_date);
			Debug.Log(_item.updated_date);
			if (_item.IsExpireInfinity())
			{
				SetupReceiptExpireInfinity();
			}
			else
			{
				SetupReceiptExpire(_item.expires_at_time);
			}

			ReceiveState = (ReceiveState)_item.state;
			m_deliveryItem = null;
			m_deliveryPlayer = null;
			InventoryItem = _item;
			Tab = _tabType;

			return true;
		}

		/// <summary>
		/// 受け取りBOXのメダルデータをアタッチする。
		/// </summary>
		public bool SetupForDeliveryMedal(DeliveryBoxScene _scene, Network.DeliveryBoxInventoryItemData _item, TabType _tabType)
		{
			if (_item == null)
				throw new ArgumentNullException("delivery_category_id");

			DataBase.ShoesData shoes_data = DataBase.Shoes.Get(_item.delivery_value_id);
			if (shoes_data == null)
			{
				Debug.LogWarning("<color=yellow>該当するアイテムデータが存在しない。（delivery_category_id : " + _item.delivery_category_id + "）</color>");
				return false;
			}

			return true;
		}

		//----------------------------------------------------------
		// events
		//----------------------------------------------------------
		/// <summary>
		/// アイテムを受け取る。
		/// UIButtonから直接呼び出される。
		/// </summary>
		public void OnClickAcquire()
		{
			Debug.Log("<color=gray>受け取る ( " + this + " )</color>");

			// Scene stays null until a setup assigns it, so a click on a row that was never set up
			// is ignored.
			if (Scene != null)
			{
				// Refuses a second request while the Model still has one in flight.
				if (Scene.Model.IsCommunicating)
				{
					Debug.LogWarning("<color=yellow>すでに通信中！</color>");
					return;
				}

				if (Tab == TabType.Accessories)
				{
					// 装備品のアイテム単体アクセスタイプだった
					Scene.Model.AcquireItems(new string[] { UserDeliveryBoxInventoryItemId });
				}
				else
				{
					Scene.Model.AcquireItems(new int[] { DeliveryId });
				}
			}
		}

		public void OnClickTransfer()
		{
			Debug.Log("<color=gray>移籍 ( " + this + " )</color>");

			if (Scene != null)
			{
				if (Scene.Model.IsCommunicating)
				{
					Debug.LogWarning("<color=yellow>すでに通信中！</color>");
					return;
				}

				var dialog = SimpleDialogManager.Instance;

				// m_deliveryPlayer is set only by SetupForDeliveryPlayer, so this handler relies
				// on a player row being behind it.
				var playerData = DataBase.Players.Get(m_deliveryPlayer.player_id);

				// Players that cannot be transferred get a single-button notice, and no request is
				// sent.
				if (!PlayerDataUtility.CanTransfer(playerData))
				{
					// 移籍できない
					dialog.PopUp(DialogParam.BUTTON_NUM.ONE, DataBase.TextResources.Change("DELIVERYBOX_NOT_SALE"), () =>
					{
						dialog.Exit();

					}, null);

					return;

				}

				// The price is worked out from the delivery entry itself and inserted into the
				// localized confirmation text.
				var transferPrice = PlayerDataUtility.CalculateTransferPrice(m_deliveryPlayer);

				var msg = string.Format(DataBase.TextResources.Change("DELIVERYBOX_SALE_CHECK_ONE"), transferPrice);

				// The transfer request is sent only from the confirm button, and both buttons
				// close the dialog.
				dialog.PopUp(DialogParam.BUTTON_NUM.TWO, msg, () =>
				{
					Debug.Log("<color=gray>移籍する ( " + this + " )</color>");
					Scene.Model.TransferItems(new int[] { DeliveryId });
					dialog.Exit();

				}, () =>
				{
					Debug.Log("<color=gray>移籍しない ( " + this + " )</color>");
					dialog.Exit();
				});
			}
		}

		/// <summary>
		/// 支給品の枠部分。
		/// </summary>
		private void SetupShoesRarity(Network.DeliveryBoxInventoryItemData _item)
		{
			if (_item == null) throw new ArgumentNullException("DeliveryBoxInventoryItemData");

			DataBase.ShoesData shoesData = DataBase.Shoes.Get(_item.delivery_value_id);
			// If the shoe data is missing, the rarity label keeps its previous text, and the setup
			// that called this still continues.
			if (shoesData == null)
			{
				Debug.LogWarning("<color=yellow>該当するシューズデータが存在しない。（delivery_value_id : " + _item.delivery_value_id + "）</color>");
				return;
			}

			RarityLabel.text = DataBase.TextResources.Change("COMMON_STAR_NUMBER", shoesData.rarity);
		}

		/// <summary>
		/// 支給品の枠部分。（スプレー）
		/// </summary>
		private void SetupSprayRarity(Network.DeliveryBoxInventoryItemData _item)
		{
			if (_item == null) throw new ArgumentNullException("DeliveryBoxInventoryItemData");

			DataBase.SprayData sprayData = DataBase.Sprays.Get(_item.delivery_value_id);
			if (sprayData == null)
			{
				Debug.LogWarning("<color=yellow>該当するスプレーデータが存在しない。（delivery_value_id : " + _item.delivery_value_id + "）</color>");
				return;
			}

			RarityLabel.text = DataBase.TextResources.Change("COMMON_STAR_NUMBER", sprayData.rarity);
		}

		/// <summary>
		/// アイテム名のセットアップ。
		/// </summary>
		void SetupName(string name, int count = -1)
		{
			// A count of 5 gives "name x5", a count of 0 gives "name x0", and -1 gives the name
			// alone.
			Name = (0 <= count) ? string.Format("{0} x{1:d}", name, count) : name;
		}

		/// <summary>
		/// 受け取りボックス一覧項目の説明文のセットアップ。
		/// </summary>
		void SetupDesciption(DateTime date, int reasonId)
		{
			string recvDate = null;
			string fmt = DataBase.TextResources.Change("COMMON_DATE_INDICATION");
			try
			{
				// The date pattern comes from the text resources. If that pattern is invalid, the
				// date falls back to the short date format "d" instead of failing the row.
				recvDate = date.ToString(fmt);
			}
			catch(FormatException ex)
			{
				Debug.LogWarning(string.Format("<color=yellow>受け取り日時のフォーマットエラー（format: '{0}'; date: {1};）\n{2}</color>", fmt, date, ex));
				recvDate = date.ToString("d");
			}

			var reason = DataBase.DeliveryBoxReasons.Change(reasonId);

			DescriptionDate = recvDate;
			// The reason is prefixed with " / " so it reads as a continuation of the date, and the
			// setter then shrinks it to fit the sprite.
			DescriptionText = " / " + reason;
		}

		/// <summary>
		/// 受け取り期限のセットアップ。
		/// </summary>
		void SetupReceiptExpire(DateTime expireDate)
		{
			ExpireDate = expireDate;
			var span = expireDate.GetSpanFromNowTo();
			string fmt = null;
			string cntStr = null;

			try
			{
				// With span.TotalHours at 24 or less, the text shows whole hours, clamped at 0, so
				// a span that is already negative shows 0. A span of 23.9 hours shows 23. A span
				// of 30.5 hours falls to the else branch and shows 1 day.
				if (span.TotalHours <= 24.0)
				{ // 時間単位
					int val = (int)Math.Max(0.0, span.TotalHours);
					fmt = DataBase.TextResources.Change("DELIVERYBOX_COUNT_HOURS");
					cntStr = string.Format(fmt, val);
				}
				else
				{ // 日単位
					fmt = DataBase.TextResources.Change("DELIVERYBOX_COUNT_DAYS");
					cntStr = string.Format(fmt, (int)span.TotalDays);
				}
			}
			catch(FormatException ex)
			{
				Debug.LogWarning(string.Format("<color=yellow>受け取り期限のフォーマットエラー（format: '{0}'; date: {1};）\n{2}</color>", fmt, expireDate, ex));
				// A bad localized pattern still leaves a visible placeholder rather than an empty
				// label.
				cntStr = "????";
			}

			string term = DataBase.TextResources.Change("DELIVERYBOX_RECEIPT_TERM");
			ExpireText = string.Format("{0} {1}", term, cntStr);
		}

		void SetupReceiptExpireInfinity()
		{
			string term = DataBase.TextResources.Change("DELIVERYBOX_RECEIPT_TERM");
			ExpireText = string.Format("{0} {1}", term, DataBase.TextResources.Change("COMMON_NO_DATA"));
			// Rows without a deadline store Utility.UnixEpochDateTime in ExpireDate and show the
			// "no data" text.
			ExpireDate = Utility.UnixEpochDateTime;
		}

		/// <summary>
		/// 受信状態のリフレッシュ。
		/// </summary>
		void RefreshReceiveState()
		{
			bool isReceived = (ReceiveState == ReceiveState.Received);

			// The acquire button must have a UILabel child, because its text is set below without
			// a null check.
			var buttonLabel = m_acquireButton.GetComponentInChildren<UILabel>();
			Debug.Log("Acquire Button: '" + m_acquireButton + "'\nButton Label: '" + buttonLabel + "'");
			string label = string.Empty;

			// Received rows disable acquire, hide the transfer button and the expiry label, and
			// relabel the button. All other states keep them active.
			m_acquireButton.isEnabled = !isReceived;
			if (m_transferButton != null)
			{
				m_transferButton.gameObject.SetActive(!isReceived);
			}
				
			if (isReceived)
			{
				label = DataBase.TextResources.Change("DELIVERYBOX_FINISHING_RECEIPT");
			}
			else
			{
				label = DataBase.TextResources.Change("DELIVERYBOX_RECEIVES");
			}

			buttonLabel.text = label;

			m_expireDateLabel.gameObject.SetActive(!isReceived);
		}
	}
}
