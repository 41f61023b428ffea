/*
 * Exposes one stats cell's visibility and label text as properties; writing ParamData replaces the
 * label text directly.
 */
using UnityEngine;

/// <summary>
/// スタッツウィンドウの数値一マス
/// </summary>
public class StatsParamAccess : MonoBehaviour
{
	[SerializeField, Header("数値")]
	private UILabel m_label;

	public bool Active
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public string ParamData
	{
		get { return m_label.text; }
		set { m_label.text = value; }
	}
}
