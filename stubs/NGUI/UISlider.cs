// Stand-in for NGUI: a slider (a progress bar that can be dragged)
public class UISlider : UIProgressBar
{
}
