namespace LoginBonus
{
	/// <summary>
	/// ログインボーナスの中身 1 件分. isPlayer says whether player or item is the reward.
	/// </summary>
	public class LoginBonusData
	{
		public int num;
		public bool isPlayer;
		public DataBase.PlayerData player;
		public DataBase.ItemData item;
	}
}
