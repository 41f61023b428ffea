/*
 * List row that shows its string on a label, parses the same string as an integer id and passes
 * both to callBack when clicked.
 */
using UnityEngine;

public class DropDownItems : CListBaseObj {
	[SerializeField]
	private UILabel label;

	protected string itemDataText;
	
	private int id;

	public delegate void ButtonCallBack(int id, string _text);
	public ButtonCallBack callBack;

	public string ItemDataText {
		get{
			return itemDataText;
		}
		set{
			itemDataText = value;
		}
	}

	override public void setUpListData(System.Object _id){
		string text = _id as string;
		ItemDataText = text;
		label.text = itemDataText;
		
		// Non-numeric text leaves id at its previous value, zero on a new item.
		try{
			id = int.Parse(text);
		}catch{
            Debug.Log(" WARNING!");
		}
	}
	
	public void OnClickButton(){
		if(callBack != null){
			callBack(id, itemDataText);	
		}else{
			Debug.LogWarning("コールバックが登録されていません");
		}

	}
}
