/*
 * Builds the grade-ranking list. Each final-grade record passed to AddGradeData becomes a list
 * item. When the base adapter asks for content, a copy of the prefab is made, initialized from
 * that record and attached under the given content object.
 */
using UnityEngine;

//!< 階級ランキングリスト用リストアダプター 
public class ArenaRankingListAdapterGrade : ListAdapterByTable<ArenaRankingListAdapterGrade.ListItem>
{
	[SerializeField][Header("--- リストの項目プレハブ ---")]
	private GameObject			ArenaRankingGradeItemPrefab;			//!< 階級ランキング一覧項目のプレハブ

	//!< 対人戦_階級ランキング一覧のリスト生成時に呼ばれる
	//!< (アイテムのデータのset)
	public bool AddGradeData(ArenaRanking.FinalGradeData _data)
	{
		return AddListItem(
			new ListItem(){ 
				finalGrade		= _data,		//!< 最終階級
			}
		);
	}

	//!< リストのコンテンツが生成される時に呼ばれる （ListAdapterByTable継承）
	public override GameObject CreateListContent(GameObject _content, ListItem _item)
	{
		// --- 階級ランキング一覧を生成
		GameObject Obj = (GameObject)GameObject.Instantiate(ArenaRankingGradeItemPrefab);
		Obj.SetActive(true);
		ArenaRankingListItemGrade script = Obj.GetComponent<ArenaRankingListItemGrade>();
		script.Initialize(_item.finalGrade);

		// Setting transform.parent keeps the world transform, so local position and scale are then
		// reset to put the item at the content's origin at unit scale.
		Obj.transform.parent = _content.transform;
		Obj.transform.localPosition = Vector3.zero;
		Obj.transform.localScale = Vector3.one;

		return Obj;
	}

	public class ListItem
	{
		public ArenaRanking.FinalGradeData	finalGrade;		//!< 最終階級
	}
}
