/// <summary>
/// デイリーログインボーナスの後に出すメニュー（GameStateManager.DailyLoginBonusId に入れる、ボーナスの番号と重ならない値）
/// </summary>
public enum DailyLoginBonusMenu
{
	/// <summary>ボーナスを受け取り終えたので、ホームから普段のメニューへ</summary>
	HomeToGame = -1,
}
