/*
 * Builds an NGUI drop-down menu. Initial clears the grid, spawns one DropDownListItem per text,
 * hides the list, shows the selected title and moves the scroll bar so that the selection is in
 * view. Each item's callback chain runs the caller's callback first and then OnClickItem here,
 * which closes the list and updates the title. OnClickButton toggles visibility, and ActiveChange
 * keeps the flag, scroll view, scroll bar, backgrounds and touch blocker in step.
 */
using UnityEngine;

public class DropDownList : MonoBehaviour {

	[Header("---スクロールリスト")]
	[SerializeField] UIScrollView scrollView;
	[SerializeField,Header("---スクロールバー")] UIScrollBar scrollBar;
	[SerializeField,Header("---スクロールリストアイテム")] GameObject ListItem;
	[SerializeField,Header("---グリッド")] UIGrid m_grid;
	[Header("---スクロールリスト")] [SerializeField] GameObject Backgrounds;
	[Header("---タイトルラベル")] [SerializeField] UILabel titleLabel;
	[Header("---背景タッチ判定用")] [SerializeField] UISprite touchDicision;
	[SerializeField] UIPanel panel;

	/// <summary>
	/// Rows created by the last CreateDropDownList call, indexed like texts and ids.
	/// </summary>
	DropDownListItem[] dropDownListItem;

	bool dropdownActive = false;
	public bool DropDownActive{
		get{
			return dropdownActive;
		}
	}
	/// <summary>
	/// ドロップダウンセットアップ
	/// </summary>
	/// <param name="titleNumber">選択時タイトルのタイトル</param>
    /// <param name="texts">ドロップダウンのタイトル</param>
    /// <param name="ids">ドロップダウンのＩＤ</param>
	/// <param name="callback">サーバへコールバック</param>
	public void Initial(int titleNumber, string[] texts,int[] ids, DropDownListItem.ButtonCallBack callback){
		// Old rows are cleared before new ones are parented to the same grid, so repeated Initial
		// calls replace the list instead of appending to it.
		DestroyItem ();
		CreateDropDownList (texts,ids,callback);
		ActiveChange (false);
		if (titleLabel != null) {
			// titleNumber must be a valid index into texts.
			titleLabel.text =texts[titleNumber];
		}
		//表示位置調整
		ViewReposition (titleNumber, texts);

		//サイズ指定
		if (touchDicision != null && panel != null) {
			// Sizes the background collider to the panel's visible area so that it covers the view
			// while the list is open; like the list, it starts hidden.
			touchDicision.GetComponent<BoxCollider>().size = new Vector3(panel.GetViewSize().x,panel.GetViewSize().y,0);
			touchDicision.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 表示位置調整
	/// XをもとめてYを計算　X/y = -0.5~0.5
	/// </summary>
	/// <param name="titleNumber">Title number.</param>
	/// <param name="texts">Texts.</param>
	private void ViewReposition(int titleNumber,string[] texts){
		// Worked example: with 7 items and title 3, itemCenter is 3 and unit is 1/(7-4), so value
		// is 0.5. With 6 items and title 3, unit is 0.25 and value is 0.5 - 0.25*(0*2-1) = 0.75.
		int maxViewItem = 2;//画面上に表示できるアイテム数　選択時に表示したい個数 -1 (titleを表示したい数で計算)

		int iteteNumber = titleNumber;
		int itemLength = texts.Length;
		float value = 0;
		if(itemLength % 2 == 1){
			//奇数
			int itemCenter = (int)(itemLength / 2);
			float unit = 1.0f / ( (itemLength - (maxViewItem * 2)));
			value = 0.5f -  unit *(itemCenter - iteteNumber);
		}else{
			int itemCenter = (int)(itemLength / 2);
			float unit = 0.5f / ( (itemLength - (maxViewItem * 2))) ;
			value = 0.5f -  unit *((itemCenter - iteteNumber) * 2 - 1);
		}
		// The default is the top. Indexes up to maxViewItem stay at 0, indexes above itemLength -
		// maxViewItem pin to 1, and only the middle range uses the computed value.
		scrollBar.value = 0;
		
		if(titleNumber > maxViewItem && titleNumber <= itemLength - maxViewItem){
			scrollBar.value = value;
		}else if(titleNumber > itemLength - maxViewItem){
			//こっちはスクロールバーのバグ対策
			scrollBar.value = 1;
		}
	}

	/// <summary>
	/// ドロップダウンボタンをクリックと表示と非表示を切り替える
	/// </summary>
	public void OnClickButton(){
		// Toggles from the Backgrounds active state rather than the dropdownActive flag;
		// ActiveChange keeps the two equal.
		ActiveChange (!Backgrounds.activeSelf);
		// Asks the grid to re-layout and snaps the scroll view back to its start.
		m_grid.repositionNow = true;
		scrollView.ResetPosition ();
	}

	private void DestroyItem(){
		foreach (Transform child in m_grid.transform) {
			Destroy(child.gameObject);
		}
	}
	/// <summary>
	/// gridのactiveも設定
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void ActiveChange(bool active){
		dropdownActive = active;
		m_grid.Reposition();
		scrollView.gameObject.SetActive (active);
		scrollBar.gameObject.SetActive (active);
		Backgrounds.SetActive(active);
		if (touchDicision != null) {
			touchDicision.gameObject.SetActive (active);
		}
	}
	/// <summary>
	/// 対応したドロップダウンメニューを生成
	/// </summary>
    /// <param name="texts">表示するタイトル</param>
    /// <param name="ids">リストにつけるＩＤ</param>
	/// <param name="callback">アイテムがクリックされた時に帰ってくるアクション</param>
	private void CreateDropDownList(string[] texts,int[] ids ,DropDownListItem.ButtonCallBack callback){
		// ids must have at least texts.Length entries, or Initial(ids[i]) throws.
		dropDownListItem = new DropDownListItem [texts.Length];
		// Assigns rather than adds, so after any grid reposition the scroll view resets and its
		// content stays aligned with the new layout.
		m_grid.onReposition =  new UIGrid.OnReposition (scrollView.ResetPosition);

		if (dropDownListItem != null) {
			//ストリーミング設定対策
			GameObject tmpObj;
			for (int i=0; i<dropDownListItem.Length; i++) {
				tmpObj = Instantiate (ListItem)as GameObject;
				//内容入力系
				dropDownListItem [i] = tmpObj.GetComponent<DropDownListItem> ();
				//Item設定系
				dropDownListItem [i].transform.parent = m_grid.transform;
				//スケールが大きくなる辺りスキップ
				dropDownListItem [i].transform.localScale = Vector3.one;
				//アイテム表示の位置を均しくする
				dropDownListItem [i].transform.localPosition = Vector3.zero;
				dropDownListItem [i].ItemDataText = texts[i];
				dropDownListItem [i].Initial(ids[i]);
				// Assignment replaces any delegate on the fresh instance; the += below then
				// appends OnClickItem, so it runs after the caller's callback.
				dropDownListItem[i].callBack = callback;
				//タイトル書き換えを登呂面倒なのでコールバック
				dropDownListItem[i].callBack += new DropDownListItem.ButtonCallBack(OnClickItem);
			}
			tmpObj = null;

			m_grid.repositionNow = true;
			scrollView.ResetPosition ();
		}
	}
	/// <summary>
	/// アイテムクリック時のコールバック　複数ドロップダウンメニューの書き換えが面倒なのでここで処理
	/// </summary>
    /// <param name="id">アイテムのID</param>
    /// <param name="_text">アイテムのTEXT</param>
	public void OnClickItem(int id,string _text){
		// Toggles rather than closes; because the list is open whenever an item can be clicked,
		// this hides it.
		ActiveChange (!Backgrounds.activeSelf);
		if (titleLabel != null) {
			titleLabel.text =_text;
		}
	}
}
