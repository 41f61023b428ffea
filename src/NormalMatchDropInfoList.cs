/*
 * Builds a three-section list of match drop rewards (players, items and equipment) from award
 * records and sizes the sections to their content. Initialize clears old rows and walks the awards
 * three times, once per section. A section's first entry fills the row already placed under that
 * section's parent; each later entry is cloned from a prefab and stacked 95 units lower. Counters
 * and y offsets are fields shared by the create methods, so they must be reset at the start of
 * each Initialize. Sections left empty are hidden, and the table is then repositioned.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;
using DataBase;

public class NormalMatchDropInfoList : MonoBehaviour
{
    [SerializeField]
    [Header("リストのアイテム")]
    GameObject NormalMatchDropInfoPopupItem;

    [SerializeField]
    [Header("リストのアイテム(装備品用)")]
    GameObject NormalMatchDropInfoPopupInventory;

    [SerializeField]
    [Header("テーブル")]
    UITable m_table;

    [SerializeField]
    [Header("プレイヤーリストアイテムの親")]
    GameObject NormalMatchDropInfoPopupPlayerParent;

    [Header("インベントリリストアイテムの親")]
    [SerializeField]
    GameObject NormalMatchDropInfoPopupInventoryParent;

    [Header("アイテムリストアイテムの親")]
    [SerializeField]
    GameObject NormalMatchDropInfoPopupItemParent;

    [Header("プレイヤーの親のスクリプト")]
    [SerializeField]
    NormalMatchDropInfoItem PlayerParent;

    [Header("装備品の親のスクリプト")]
    [SerializeField]
    NormalMatchDropInfoInventory InventoryParent;

    [Header("アイテムの親のスクリプト")]
    [SerializeField]
    NormalMatchDropInfoItem ItemParent;

    [Header("スクロールビュー")]
    [SerializeField]
    UIScrollView scrollView;

    [Header("スクロールバー")]
    [SerializeField]
    public UIScrollBar scrollBar;

    /// <summary>
    /// Shared by PlayerCreate and ItemCreate, so it only holds whichever row was created most
    /// recently.
    /// </summary>
    NormalMatchDropInfoItem normalMatchDropInfoItem;
    NormalMatchDropInfoInventory normalMatchDropInfoInventory;

    /// <summary>
    /// Number of entries accepted per section in the current Initialize; entry 1 goes to the
    /// existing row and later ones are cloned.
    /// </summary>
    private int playerCount;
    private int InventoryCount;
    private int itemCount; 

    /// <summary>
    /// Next local y for a cloned row in each section; it starts at -95 because the existing row
    /// takes the first slot.
    /// </summary>
    private float childPosition_player_y = -95f;
    private float childPosition_inventory_y = -95f;
    private float childPosition_item_y = -95f;

    /// <summary>
    /// Converts awards that carry no level into AwardDataWithLevel records with level fixed at 1,
    /// then reuses the main overload so both inputs build the list the same way.
    /// </summary>
    public void Initialize(int teamId, List<NormalMatchAwardData> awards)
    {
        // ここで別のリストに変換する。
        List<AwardDataWithLevel> convertedList = new List<AwardDataWithLevel>();
        foreach (var award in awards)
        {
            convertedList.Add(new AwardDataWithLevel
            {
                player_id = award.player_id,
                item_id = award.item_id,
                cnt = award.cnt,
                inventory_type = award.inventory_type,
                inventory_id = award.inventory_id,
                level = 1,
            });
        }
        Initialize(teamId, convertedList);
    }

    /// <summary>
    /// Must be called again for each new award set, because it resets the per-section counters and
    /// offsets that the create methods keep adding to.
    /// </summary>
    public void Initialize(int teamId, List<AwardDataWithLevel> awards)
    {
        Debug.Log("----Initialize----");

        playerCount = 0;
        itemCount = 0;
        InventoryCount = 0;

        childPosition_player_y = -95.0f;
        childPosition_item_y = -95.0f;
        childPosition_inventory_y = -95.0f;

        // Parents are reactivated first so that a section hidden by a previous call can be filled
        // again.
        NormalMatchDropInfoPopupPlayerParent.SetActive(true);
        NormalMatchDropInfoPopupItemParent.SetActive(true);
        NormalMatchDropInfoPopupInventoryParent.SetActive(true);

        // Each time the table finishes repositioning, the scroll view's position is reset too.
        m_table.onReposition = new UITable.OnReposition(this.scrollView.ResetPosition);

        // Walks backward because detaching a child shifts the indices of the ones after it; the
        // child named "ItemWindow" is kept.
        for (int i = NormalMatchDropInfoPopupPlayerParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform n = NormalMatchDropInfoPopupPlayerParent.transform.GetChild(i);

            if (n.gameObject.name != "ItemWindow")
            {
                // Destroy only takes effect later in the frame, so the row is detached first to
                // leave the hierarchy, and the child count, straight away.
                n.gameObject.transform.parent = null;
                Destroy(n.gameObject);
            }
        }

        for (int i = NormalMatchDropInfoPopupItemParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform n = NormalMatchDropInfoPopupItemParent.transform.GetChild(i);

            if (n.gameObject.name != "ItemWindow")
            {
                n.gameObject.transform.parent = null;
                Destroy(n.gameObject);
            }
        }

        for (int i = NormalMatchDropInfoPopupInventoryParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = NormalMatchDropInfoPopupInventoryParent.transform.GetChild(i);

            if (child.gameObject.name != "ItemWindow")
            {
                child.gameObject.transform.parent = null;
                Destroy(child.gameObject);
            }
        }

        // One award can feed all three sections; each pass only acts on the fields that are
        // nonzero for its section.
        for (int i = 0; i < awards.Count; i++)
        {
             CreatePlayerDicision(awards[i].player_id, awards[i].cnt, awards[i].level);
        }

        for (int i = 0; i < awards.Count; i++)
        {
            CreateItemDicision(awards[i].item_id, awards[i].cnt);
        }

        for (int i = 0; i < awards.Count; i++)
        {
            CreateInventoryDicision(awards[i].inventory_type, awards[i].inventory_id, awards[i].cnt);
        }

        // Sections that received no entry are hidden so they take no space in the table.
        if (playerCount == 0)
        {
            NormalMatchDropInfoPopupPlayerParent.SetActive(false);
        }

        if (itemCount == 0)
        {
            NormalMatchDropInfoPopupItemParent.SetActive(false);
        }

        if (InventoryCount == 0)
        {
            NormalMatchDropInfoPopupInventoryParent.SetActive(false);
        }

        // Asks the table to lay out the new rows, then resets the scroll view so the list starts
        // at its top.
        m_table.repositionNow = true;
        this.scrollView.ResetPosition();
    }

    // スクロールの位置をリセット
    public void ResetPosition()
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }

    // プレイヤー生成の判断
    private void CreatePlayerDicision(int player_id, int cnt, int level)
    {
        // A player_id of 0 means the award has no player part.
        if (player_id != 0)
        {
            playerCount++;

            // The first player fills the existing PlayerParent row with true as its last argument;
            // every later one is cloned with false.
            if (playerCount == 1)
            {
                PlayerParent.InitialPlayer(player_id, cnt, level, true);


            }
            else
            {
                PlayerCreate(player_id, cnt, level);
            }
        }
    }

    // 装備品生成の判断
    private void CreateInventoryDicision(int InventoryCategoryId, int InventoryValueId, int cnt)
    {
        // An inventory type of 0 means the award has no equipment part.
        if (InventoryCategoryId != 0)
        {
            InventoryCount++;

            if (InventoryCount == 1)
            {
                InventoryParent.InitialInventory(InventoryCategoryId, InventoryValueId, cnt,  true);

            }
            else
            {
                InventoryCreate(InventoryCategoryId, InventoryValueId, cnt);
            }
        }
    }

    // アイテム生成の判断
    private void CreateItemDicision(int item_id, int cnt)
    {
        // An item_id of 0 means the award has no item part.
        if (item_id != 0)
        {
            itemCount++;

            if (itemCount == 1)
            {
                ItemParent.InitialItem(item_id, cnt, true);

            }
            else
            {
                ItemCreate(item_id, cnt);
            }
        }
    }

    // プレイヤーリストアイテムの生成
    private void PlayerCreate(int player_id, int cnt, int level)
    {
        // Player rows reuse the same prefab as item rows, filled through InitialPlayer instead of
        // InitialItem.
        GameObject obj = Instantiate(NormalMatchDropInfoPopupItem) as GameObject;
        normalMatchDropInfoItem = obj.GetComponent<NormalMatchDropInfoItem>();
        normalMatchDropInfoItem.transform.parent = NormalMatchDropInfoPopupPlayerParent.transform;

        normalMatchDropInfoItem.gameObject.transform.localPosition = new Vector3(0f, childPosition_player_y, 0f);
        // Setting transform.parent keeps the world scale, so the local scale is set back to one
        // after reparenting.
        normalMatchDropInfoItem.transform.localScale = Vector3.one;

        normalMatchDropInfoItem.InitialPlayer(player_id, cnt, level, false);

        obj = null;

        // Moves the next slot 95 units down: the second player goes at -95, the third at -190, and
        // so on.
        childPosition_player_y = childPosition_player_y + -95.0f;
    }

    // 装備品リストアイテムの生成
    private void InventoryCreate(int InventoryCategoryId, int InventoryValueId, int cnt)
    {
        GameObject obj = Instantiate(NormalMatchDropInfoPopupInventory) as GameObject;
        normalMatchDropInfoInventory = obj.GetComponent<NormalMatchDropInfoInventory>();
        normalMatchDropInfoInventory.transform.parent = NormalMatchDropInfoPopupInventoryParent.transform;

        normalMatchDropInfoInventory.gameObject.transform.localPosition = new Vector3(0f, childPosition_inventory_y, 0f);
        normalMatchDropInfoInventory.transform.localScale = Vector3.one;

        normalMatchDropInfoInventory.InitialInventory(InventoryCategoryId, InventoryValueId, cnt, false);

        obj = null;

        // Works like the player offset: each further equipment row goes 95 units below the one
        // before.
        childPosition_inventory_y = childPosition_inventory_y + -95.0f;
    }

    // アイテムリストアイテムの生成
    private void ItemCreate(int item_id, int cnt)
    {
        GameObject obj = Instantiate(NormalMatchDropInfoPopupItem) as GameObject;
        normalMatchDropInfoItem = obj.GetComponent<NormalMatchDropInfoItem>();
        normalMatchDropInfoItem.transform.parent = NormalMatchDropInfoPopupItemParent.transform;

        normalMatchDropInfoItem.gameObject.transform.localPosition = new Vector3(0f, childPosition_item_y, 0f);
        normalMatchDropInfoItem.transform.localScale = Vector3.one;

        normalMatchDropInfoItem.InitialItem(item_id, cnt, false);

        obj = null;

        // Works like the player offset: each further item row goes 95 units below the one before.
        childPosition_item_y = childPosition_item_y + -95.0f;
    }

}
