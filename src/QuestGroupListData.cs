/// <summary>
/// クエスト一覧の一つのクエストグループ
/// </summary>
public class QuestGroupListData
{
	public int id;
}
