// Stand-in for NGUI: the direction a UIPlayTween plays its tweens in
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Forward = 1,
    }
}
