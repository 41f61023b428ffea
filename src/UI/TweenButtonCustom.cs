namespace UI
{
	/// <summary>
	/// 押すと大きくなって消えるボタン（TweenButtonCustom と同じもの）
	/// </summary>
	public class TweenButtonCustom : global::TweenButtonCustom
	{
	}
}
