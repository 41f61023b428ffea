namespace RENLEZA.Championship
{
	/// <summary>
	/// 褒賞のアイテムと個数
	/// </summary>
	public class AwardItem
	{
		public int itemId;
		public int number;
	}
}
