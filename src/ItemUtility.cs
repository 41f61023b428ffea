/*
 * Works on item stacks, each keyed by item id plus expiry, where expires_at 0 means no expiry. It
 * caches icon textures by name, and it sorts and filters stacks. It also merges server updates
 * into a list and sums counts across the stacks of one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ItemData = Network.ItemData;

/// <summary>
/// 所持アイテム（アイテムの山: item_id と有効期限 expires_at の組で一つ）の扱い
/// </summary>
public static class ItemUtility
{
	/// <summary>管理画面で絞り込む効果の ID</summary>
	public static class ActEffectId
	{
		/// <summary>経験値</summary>
		public const int Exp = (int)ItemEffectId.PlayerExpUp;
		/// <summary>ビタミン（レベルアップ）</summary>
		public const int Recovery_Energy = (int)ItemEffectId.PlayerLevelUp;
	}

	/// <summary>
	/// Caches icons by name for the whole run; a missing icon is cached as a blank texture too.
	/// </summary>
	private static readonly Dictionary<string, Texture> s_icons = new Dictionary<string, Texture>();

	/// <summary>アイコン画像を出す</summary>
	public static void UpdateItemIcon(UITexture texture, string icon)
	{
		Texture iconTexture;
		if (!s_icons.TryGetValue(icon, out iconTexture))
		{
			iconTexture = Resources.Load<Texture>("ItemIcon/" + icon);
			// A missing resource gets a blank 64 by 64 texture named after the icon, so later
			// calls reuse it instead of loading again.
			if (iconTexture == null)
			{
				iconTexture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
				iconTexture.name = icon;
			}
			s_icons[icon] = iconTexture;
		}
		texture.mainTexture = iconTexture;
	}

	/// <summary>既定の並び（アイテム ID 順、同じアイテムは期限の近い順で無期限は最後）</summary>
	public static ItemData[] SortByDefault(this IEnumerable<ItemData> items, SortOrder order = SortOrder.Ascending)
	{
		// The order argument flips only the item id sort; expiry order is the same either way.
		var sorted = order == SortOrder.Descending ? items.OrderByDescending(n => n.item_id) : items.OrderBy(n => n.item_id);
		// false sorts before true, so stacks with an expiry come first, nearest expiry first, and
		// stacks with no expiry (0) come last, e.g. expiries 0, 500, 200 become 200, 500, 0.
		return sorted.ThenBy(n => n.expires_at == 0).ThenBy(n => n.expires_at).ToArray();
	}

	/// <summary>条件に合うアイテムを取り出す</summary>
	public static IEnumerable<ItemData> Extract(IEnumerable<ItemData> items, Func<ItemData, bool> predicate)
	{
		// Where is lazy, so the filter runs when the result is enumerated, against the items as
		// they are then.
		return items.Where(predicate);
	}

	/// <summary>効果が effectId で、1 個以上あるアイテムを取り出す</summary>
	public static IEnumerable<ItemData> ExtractByEffectId(IEnumerable<ItemData> items, ItemEffectId effectId)
	{
		return items.Where(n => n.effect_id == (int)effectId && n.cnt > 0);
	}

	/// <summary>アイテム ID の山（最初の一つ）。無ければ null。</summary>
	public static ItemData GetItemDataWithItemId(IEnumerable<ItemData> items, int itemId)
	{
		return items.FirstOrDefault(n => n.item_id == itemId);
	}

	/// <summary>item と同じアイテム ID・有効期限の山。無ければ null。</summary>
	public static ItemData GetItemDataByItemIdAndExpire(IEnumerable<ItemData> items, ItemData item)
	{
		// Stacks match on both id and expiry, so the same item with another expiry is a separate
		// stack.
		return items.FirstOrDefault(n => n.item_id == item.item_id && n.expires_at == item.expires_at);
	}

	/// <summary>
	/// サーバーから来た山を一覧に反映する。同じ山があれば上書き（0 個なら取り除く）、無ければ足す。
	/// 一覧が変わったら true。
	/// </summary>
	public static bool UpdateToList(ItemData newItem, List<ItemData> list)
	{
		if (newItem == null)
		{
			return false;
		}
		ItemData target = GetItemDataByItemIdAndExpire(list, newItem);
		if (target == null)
		{
			// A count of zero or less for a stack not in the list changes nothing and returns
			// false.
			if (newItem.cnt <= 0)
			{
				return false;
			}
			list.Add(newItem);
		}
		else if (newItem.cnt <= 0)
		{
			// A known stack whose new count is zero or less is removed.
			list.Remove(target);
		}
		else
		{
			// Otherwise the existing entry is updated with CopyFrom instead of being replaced, so
			// it keeps its place in the list.
			target.CopyFrom(newItem);
		}
		return true;
	}

	/// <summary>アイテム ID の所持数（山の合計）</summary>
	public static int GetPossessionNumber(int itemId)
	{
		// Sums cnt over every stack of the item, e.g. stacks of 3 and 2 give 5.
		return Singleton<GameStateManager>.Instance.UserItemStacks.Value.Where(n => n.item_id == itemId).Sum(n => n.cnt);
	}

	public static string ToDebugString(IEnumerable<ItemData> items)
	{
		var sb = new StringBuilder();
		foreach (var item in items)
		{
			sb.AppendFormat("{0}\n", item);
		}
		return sb.ToString();
	}
}
