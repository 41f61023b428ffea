/*
 * On Start, puts the text resource for the serialized key into the UILabel on the same object.
 * Label fetches that component again on every access.
 */
using UnityEngine;

/// <summary>
/// 同じオブジェクトのラベルに、テキストリソースのキーの文言を入れる
/// </summary>
[RequireComponent(typeof(UILabel))]
public class CTLocalize : MonoBehaviour
{
	[SerializeField, Tooltip("テキストリソースのキー")]
	private string m_key;

	/// <summary>テキストリソースのキー</summary>
	public string Key
	{
		get { return m_key; }
	}

	/// <summary>文言を入れるラベル</summary>
	public UILabel Label
	{
		get { return GetComponent<UILabel>(); }
	}

	private void Start()
	{
		Label.text = DataBase.TextDataManagerBase<DataBase.TextResources>.Change(m_key);
	}
}
