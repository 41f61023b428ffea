/*
 * Shows one raid ranking tab's selected or unselected look: selecting disables the button, tints
 * its widgets with the active color and swaps to the active object. The setter redraws only when
 * the value changes, and Start draws the initial state.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(CTPlaySound))]
public class RaidRankingTabButton : MonoBehaviour
{
	public enum TabType
	{
		Unknown,
		TopRanking,
		MyRanking,
		Award,
		Mission,
	}

	[SerializeField]
	private TabType m_tabType;

	[SerializeField]
	private UIWidget[] m_widgets;

	[SerializeField]
	private UIButton m_button;

	[SerializeField]
	private GameObject m_inactiveObject;
	
	[SerializeField]
	private GameObject m_activeObject;

	[SerializeField]
	private Color m_activeForegroundColor = new Color(1f, 0.784f, 0f);

	[SerializeField]
	private Color m_inactiveForegroundColor = new Color(1f, 1f, 1f);

	private bool m_selected;
	public bool IsSelected
	{
		get{ return this.m_selected; }
		set
		{
			if(this.m_selected != value)
			{
				this.m_selected = value;
				this.Refresh();
			}
		}
	}

	public TabType Type
	{
		get{ return this.m_tabType; }
	}

	private void Start()
	{
		this.Refresh();
	}

	private void Refresh()
	{
		// A selected tab cannot be pressed again.
		this.m_button.isEnabled = ! this.m_selected;
		
		foreach (var target in this.m_widgets)
	    {
			target.color = this.IsSelected ? this.m_activeForegroundColor : this.m_inactiveForegroundColor;
		}
		
		this.m_inactiveObject.SetActive(! this.m_selected);
		this.m_activeObject.SetActive(this.m_selected);
	}
}
