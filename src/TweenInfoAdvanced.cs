/// <summary>
/// トゥイーンの設定（開始値、終了値、時間、遅れ、繰り返し方、変化の仕方）
/// </summary>
public class TweenInfoAdvanced<T>
{
	/// <summary>
	/// TweenUtils passes Duration and Delay to the NGUI tween, and From and To become its two ends.
	/// </summary>
	public T From { get; set; }
	public T To { get; set; }
	public float Duration { get; set; }
	public float Delay { get; set; }
	public UITweener.Style Style { get; set; }
	public UITweener.Method Method { get; set; }
}
