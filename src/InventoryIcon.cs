using UnityEngine;

/// <summary> インベントリアイテムの表示アイコン </summary>
[RequireComponent(typeof(UITexture))]
public class InventoryIcon : MonoBehaviour
{
	/// <summary> 該当のアイコンか? </summary>
	public bool IsEqual(InventoryIconManager.IconType type, int iconID)
	{
		// An icon is identified by type and id together; the same id under another type is a
		// different icon.
		if (type != Type) { return false; }
		if (iconID != IconID) { return false; }
		return true;
	}

	/// <summary> アイコンを設定 </summary>
	public void SetIcon(InventoryIconManager.IconType type, int iconID)
	{
		// Setting the icon it already has does nothing, so the texture is not cleared and
		// reloaded.
		if (IsEqual(type, iconID)) { return; }
		IconResource = null;
		ImageUI.mainTexture = null;
		Type = type;
		IconID = iconID;
		Refresh();
	}

	/// <summary> アイコンタイプを取得 </summary>
	public InventoryIconManager.IconType GetIconType() { return Type; }

	/// <summary> アイコンIDを取得 </summary>
	public int GetIconID() { return IconID; }

	/// <summary> アイコンサイズを設定 </summary>
	public void SetIconSize(int width, int height)
	{
		ImageUI.SetDimensions(width, height);
	}

	/// <summary> アイコンの読み込み中か? </summary>
	public bool IsLoading() { if (InventoryIconManager.IconType.None == Type) { return false; } if (0 == IconID) { return false; } return (null == IconResource); }

	/// <summary> 表示中か？ </summary>
	public bool isVisible()
	{
		if (false == gameObject.activeInHierarchy) { return false; }
		return true;
	}

	/// <summary> 読込完了処理 </summary>
	public void OnLoad(InventoryIconManager.IconResource resource, InventoryIconManager.IconType type, int iconID)
	{
		// Drops results from a load started for an earlier type or id, so a slow load cannot
		// overwrite the newer icon.
		if (Type != type) { return; }
		if (IconID != iconID) { return; }
		IconResource = resource;
		ImageUI.mainTexture = IconResource.Texture;
	}

	/// <summary> アイコン再読込 </summary>
	private void Refresh()
	{
		// アイコン指定が無い場合は読込はしない
		if (0 == IconID) { return; }
		if (InventoryIconManager.IconType.None == Type) { return; }
		// The result comes back through OnLoad, which may arrive after the icon has changed again.
		Singleton<InventoryIconManager>.Instance.LoadAsync(this, Type, IconID);
	}

	/// <summary> 初期化 </summary>
	private void Awake()
	{
		ImageUI = GetComponent<UITexture>();
		ImageUI.mainTexture = null;
		// Registered with the manager on Awake and removed again in OnDestroy.
		Singleton<InventoryIconManager>.Instance.AttachInventoryIcon(this);
	}

	/// <summary> 解放処理 </summary>
	private void OnDestroy()
	{
		// Checked first so that destroying an icon after the manager is gone does not create a new
		// manager instance.
		if (Singleton<InventoryIconManager>.IsExists)
		{
			Singleton<InventoryIconManager>.Instance.DetachInventoryIcon(this);
		}
	}

	/// <summary> アイコンタイプ </summary>
	private InventoryIconManager.IconType Type = InventoryIconManager.IconType.None;

	/// <summary> アイコンID </summary>
	private int IconID = 0;

	/// <summary> アイコン画像 </summary>
	private UITexture ImageUI = null;

	/// <summary> アイコンリソース </summary>
	private InventoryIconManager.IconResource IconResource = null;
}
