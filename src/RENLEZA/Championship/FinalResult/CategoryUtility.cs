/*
 * Builds a category's icon sprite name and its localized name from the category number.
 */
namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// 大会のカテゴリー（参加区分）の表示
	/// </summary>
	public static class CategoryUtility
	{
		/// <summary>カテゴリーのアイコンのスプライト名</summary>
		public static string GetCategorySpriteName(int category)
		{
			// D2 pads to two digits: category 3 gives icon_category_03.
			return string.Format("icon_category_{0:D2}", category);
		}

		/// <summary>カテゴリーの名前。isShort なら短い名前。</summary>
		public static string GetName(int category, bool isShort)
		{
			// Category 3 with isShort looks up the key CHAMPIONSHIP_CATEGORY_3_SHORT.
			return DataBase.TextDataManagerBase<DataBase.TextResources>.Change(
				string.Format("CHAMPIONSHIP_CATEGORY_{0}{1}", category, isShort ? "_SHORT" : string.Empty));
		}
	}
}
