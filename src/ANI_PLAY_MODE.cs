/// <summary>
/// アニメーションの再生方法。
/// </summary>
public enum ANI_PLAY_MODE
{
    PLAY,
    CROSSFADE,
}
