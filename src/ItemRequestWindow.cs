/*
 * Shows a confirmation window for using one item, with icon, name, counts, summary, description,
 * expiry and Cancel/OK buttons. SetRequestInfo fills every field, first laying out the default
 * consumable view that shows the count before and after using one, then adjusts it by effect_id.
 * The buttons only invoke whichever delegates the caller assigned, and OK passes back the item
 * stored by SetRequestInfo.
 */
using UnityEngine;
using System;
using RENLEZA.Item;
using Utility = Network.Utility;

public class ItemRequestWindow : MonoBehaviour 
{
	public GameObject m_Instanse;
	public Network.ItemData m_UseItemData;

	[Header("-----------アイテム情報-----------")]
	public UITexture m_ItemIcon;					// アイテムアイコン

	public UILabel m_ItemName;						// アイテム名
	public UILabel m_ItemCount;						// 個数
	public UILabel m_ItemCountValue;				// 個数
	public UILabel m_Iteminfo;						// アイテム説明

	public UILabel m_IteminfoMain;					// アイテム説明

	public UILabel m_ItemCountMain;					// 個数
	public UILabel m_ItemCountMainValue;			// 個数

	public UILabel m_ItemConfirm;					// アイテム確認

    [Header("-----------ボタン-----------")]
    public GameObject m_LeftButton;
    public UILabel m_LeftButtonLabel;
    public GameObject m_RightButton;
    public UILabel m_RightButtonLabel;

    [SerializeField]
    private UILabel mExpiredDateLabel;    // 有効期限ラベル
    private DateTime mExpireDate;

	public delegate void CancelButtonCallback();
	public delegate void OkButtonCallback(Network.ItemData _itemData);

	public CancelButtonCallback CancelCallback;
	public OkButtonCallback OkCallback;

	/// <summary>
	/// The confirm label keeps the same height but moves to x 0 when the consumption count beside
	/// it is hidden.
	/// </summary>
	private readonly Vector3 CONFIRM_LABEL_POSITION_WITH_CONSUMED = new Vector3(-149, -42, 0);		// 消費ラベルがあるときの確認ラベルの位置
	private readonly Vector3 CONFIRM_LABEL_POSITION_WITHOUT_CONSUMED = new Vector3(0, -42, 0);		// 消費ラベルがないときの確認ラベルの位置

    // Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// バトン設定（Cancelボタン）
	/// </summary>
	public void OnClickCancel()
	{
		// Each button does nothing while its delegate is unset.
		if(CancelCallback != null)
			CancelCallback();
	}

	/// <summary>
	/// バトン設定（Okボタン）
	/// </summary>
	public void OnClickOk()
	{
		// OK passes m_UseItemData, so SetRequestInfo must have run first.
		if(OkCallback != null)
			OkCallback(m_UseItemData);
	}

	/// <summary>
	/// アイテム情報に使用アイテム情報を設定
	/// </summary>
	/// <param name="_item">Item.</param>
	public void SetRequestInfo(Network.ItemData _item)
	{
		m_UseItemData = _item;

		// アイコンを更新
		ItemUtility.UpdateItemIcon(m_ItemIcon, _item.icon);

		// アイテム名を更新
        m_ItemName.text = DataBase.ItemNames.Change( _item.item_id );

		// 個数(その他にはこれ)
		m_ItemCount.text = DataBase.TextResources.Change("COMMON_POSSESSION_NUMBER");
		m_ItemCountValue.text = _item.cnt.ToString();

		// アイテム説明を更新
		m_Iteminfo.text = DataBase.ItemSummaries.Change( _item.item_id );
		m_IteminfoMain.text = DataBase.ItemDescriptions.Change( _item.item_id );

		// 使用確認表示
		m_ItemConfirm.gameObject.SetActive(true);															// 一応表示を真に
		// Defaults are set again on every call, so a call after one that hid labels or moved
		// buttons restores them.
		m_ItemConfirm.transform.localPosition = CONFIRM_LABEL_POSITION_WITH_CONSUMED;						// 消費アイテムのラベルがあるときの位置
		m_ItemConfirm.text = DataBase.TextResources.Change("ITEM_USE_MESSAGE");
		// 使用個数(消費アイテム用)
		var count = _item.cnt - 1;
		m_ItemCountMain.gameObject.SetActive(true);
		m_ItemCountMain.text = DataBase.TextResources.Change("COMMON_POSSESSION_NUMBER");
		m_ItemCountMainValue.gameObject.SetActive(true);
		m_ItemCountMainValue.text = _item.cnt.ToString() + " >> " + count.ToString();

        // 期限設定
        if(mExpiredDateLabel != null)
        {
            // mExpiredDateLabel is optional and is skipped when unassigned; an expires_at of 0
            // hides it.
            mExpiredDateLabel.text = Utility.GetTimeLimitText(Utility.ToDateTime(_item.expires_at));
            mExpiredDateLabel.gameObject.SetActive(_item.expires_at != 0);
        }

        // 左右のボタンを表示させる
        m_LeftButton.SetActive(true);
        m_RightButton.SetActive(true);

        // 左右のボタンを最初は通常位置にする
        m_LeftButton.transform.localPosition = new Vector3(-120f,-120f,0f);
        m_RightButton.transform.localPosition = new Vector3(120f,-120f,0f);

        // 左右のボタンの文言変更
        m_LeftButtonLabel.text = DataBase.TextResources.Change("COMMON_BUTTON_CANCEL");
        m_RightButtonLabel.text = DataBase.TextResources.Change("COMMON_BUTTON_OK");

		// アイテムの効果ごとに表示を変えるように
		switch((ItemEffectId)_item.effect_id)
		{
		// Stamina and raid power-up items show no confirm text or count. A single centred Back
		// button on the left replaces Cancel/OK, so only CancelCallback can fire.
		case ItemEffectId.IncreaseStamina:
		case ItemEffectId.RaidTeamPowerUp:		// 増えている項目は表示させない
			Debug.Log("非表示");
			m_ItemConfirm.gameObject.SetActive(false);
			m_ItemCountMain.gameObject.SetActive(false);
			m_ItemCountMainValue.gameObject.SetActive(false);
            
            // 右側ボタンを非表示
            m_RightButton.SetActive(false);
            // 左側ボタンの文言変更
            m_LeftButtonLabel.text = DataBase.TextResources.Change("COMMON_BUTTON_BACK");
            // 左側ボタンを中央に移動させる
            m_LeftButton.transform.localPosition = new Vector3(0f, -120f, 0f);

			break;
		
		// Arena gacha tickets keep Cancel/OK and the confirm text but hide the count change and
		// centre the confirm label.
		case ItemEffectId.ArenaGachaTicket:		// 消費個数を表示させない
			Debug.Log("消費数非表示");
			m_ItemConfirm.transform.localPosition = CONFIRM_LABEL_POSITION_WITHOUT_CONSUMED;				// 位置を調整
			m_ItemCountMain.gameObject.SetActive(false);
			m_ItemCountMainValue.gameObject.SetActive(false);

			break;
		default:break;
		}
	}
}
