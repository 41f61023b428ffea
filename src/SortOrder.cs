/// <summary>
/// 並び順。値はトグル名の番号（prefix_0, prefix_1）と一致する。
/// </summary>
public enum SortOrder
{
    Ascending = 0,
    Descending = 1,
}
