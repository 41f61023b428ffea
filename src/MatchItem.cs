/*
 * One tappable match entry in the detail view. It shows the name, the cost and a background chosen
 * by _bgChange, and hands its match data back to the view when tapped.
 */
using UnityEngine;


public class MatchItem : MonoBehaviour
{
	int               match_id;
	MatchDetailView   view;
	DataBase.SpecialMatchData data;

	[SerializeField] UILabel matchName;
	[SerializeField] UILabel cost;
	[SerializeField] UISprite background;

	public void Setup(MatchDetailView _view, DataBase.SpecialMatchData _data, bool _bgChange)
	{
		view = _view;
		data = _data;

		matchName.text = DataBase.SpecialMatchNames.Change(_data.special_match_id);
		cost.text = DataBase.TextResources.Change("SPECIAL_MATCH_COST") + data.match_point_cost;

		background.spriteName = _bgChange ? "Table_bg01" : "Table_bg02";
	}

	public void OnSelectItem()
	{
		view.OnSelectMatch(data);
	}
}
