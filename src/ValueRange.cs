/*
 * A pair of Min and Max values of a value type; ToString formats it as "Min ~ Max".
 */
using UnityEngine;

public struct ValueRange<T> where T : struct
{
	public T Min;
	public T Max;

	public ValueRange(T min, T max)
	{
		this.Min = min;	
		this.Max = max;
	}

	public override string ToString()
	{
		return string.Format("{0} ~ {1}", Min, Max);
	}
}
