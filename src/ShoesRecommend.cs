/// <summary>
/// シューズマスターの is_equip_* の値。
/// </summary>
public enum ShoesRecommend
{
    RECOMMEND = 1,
}
