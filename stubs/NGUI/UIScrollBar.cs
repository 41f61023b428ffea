// Stand-in for NGUI: a scroll bar; its value is the scroll position (0 to 1)
public class UIScrollBar : UISlider
{
    public float scrollValue { get { return value; } }
}
