/// <summary>
/// クエスト一覧の一つのクエスト
/// </summary>
public class QuestListData
{
	public int questId;
}
