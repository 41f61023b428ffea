/*
 * Lists team slots by rebuilding them on each Setup from the first serialized slot. Each slot is
 * then initialized with a 1-based index and a reset callback that returns to MatchDetailView.
 */
using System.Collections;
using UnityEngine;

// チーム一覧表示
public class TeamSlotListView : MatchViewBase
{
	[SerializeField]
	private TeamDataAccess[] mTeamDataAccesses;
	
	public override IEnumerator Setup()
	{
    Initial();
		yield return true;
	}
	
	public override void Back()
	{
    scene.PrevView<MatchDetailView>();
	}

  // チーム最大数が動的に変更される可能性を踏まえ、編成可能最大チーム数になるようにチームを生成する
  private void Initial()
  {
    // 一旦現在存在しているチームを破棄
    if (mTeamDataAccesses.Length > 0)
    {
      // Every slot except the first is destroyed, and the first serves as the template for the
      // copies.
      for (int i = 1; i < mTeamDataAccesses.Length; i++)
      {
        DestroyImmediate(mTeamDataAccesses[i].gameObject);
      }

      mTeamDataAccesses = new TeamDataAccess[]{mTeamDataAccesses[0]};

      // 可能なチーム数まで増やす
      var teams = new System.Collections.Generic.List<TeamDataAccess>(mTeamDataAccesses);
      TeamDataAccess copy_src = teams[0];
      // Copies start from i = 2, so the final slot count is MAX_TEAM_NUM minus 1. For example,
      // MAX_TEAM_NUM 5 adds 3 copies for 4 slots.
      for (int i = 2; i < DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("MAX_TEAM_NUM").intValue; i++)
      {
        GameObject copyObject = Instantiate(copy_src.gameObject) as GameObject;

        // 親、座標、スケールのセット
        copyObject.transform.parent = copy_src.transform.parent;
        copyObject.transform.localPosition = Vector3.zero;
        copyObject.transform.localScale    = Vector3.one;
        copyObject.transform.localRotation = Quaternion.identity;

        // チーム情報リストへ追加
        teams.Add(copyObject.GetComponent<TeamDataAccess>());
      }
      mTeamDataAccesses = teams.ToArray();

      // Re-lays out the grid once so the copies, all placed at the origin, are spread out.
      copy_src.transform.parent.GetComponent<UIGrid>().Reposition();
    }

    for (int i = 0; i < mTeamDataAccesses.Length; i++)
    {
      // Team indices are 1-based: the first slot gets 1.
      int team_index = i + 1;
      mTeamDataAccesses[i].Init( new TeamDataAccess.reSetupData (ResetTeamData), team_index, false);
    }
  }

  private void ResetTeamData()
  {
    Back();
  }
}
