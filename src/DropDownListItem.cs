/*
 * One row of the drop-down: it holds its display text and id, shows the text on its label in
 * Initial, and on click passes the id and text to every callback chained onto callBack.
 */
using UnityEngine;

public class DropDownListItem : MonoBehaviour {
	[SerializeField] UILabel label;

	protected int itemDataIndex;
	protected string itemDataText;
	private int id;
	
	public ButtonCallBack callBack;
	public delegate void ButtonCallBack(int id,string _text);

	/* getter/setter */

	//　Item番号
	public int ItemDataIndex {
		get {
			return itemDataIndex;
		}
		set {
			itemDataIndex = value;
		}
	}
	//　Itemテキスト
	public string ItemDataText {
		get {
			return itemDataText;
		}
		set {
			itemDataText = value;
		}
	}

	/// <summary>
	/// Items the data text label.
	/// </summary>
	/// <param name="_id">Id.</param>
	public void Initial(int _id){
		// ItemDataText must be set before Initial, because the label copies it only here; later
		// changes to ItemDataText do not update the label.
		label.text = itemDataText;
		id = _id;
	}

	/// <summary>
	/// ボタンクリック時のコールバック
	/// </summary>
	public void OnClickButton(){
		if (callBack != null) {
			callBack(id,ItemDataText);
		} else {
			Debug.LogWarning("コールバックが登録されていません");
		}
	}
}
