/// <summary>
/// CutSceneSequenceData の ID の値（MotionCategoryId, MotionHandTypeId, GestureCategoryId, GestureId）
/// </summary>
public partial class CutSceneSequenceData
{
    public enum MotionCategory
    {
        MOVE = 1,
    }

    /// <summary>
    /// Left is 1 and right is 2, so 0 matches neither member.
    /// </summary>
    public enum HandType
    {
        LEFT = 1,
        RIGHT = 2,
    }

    public enum GestureCategory
    {
        DIRECTION = 1,
    }

    /// <summary>
    /// NONE (0) means no gesture. The other values name what the player looks at.
    /// </summary>
    public enum Gesture
    {
        NONE = 0,
        LOOK_AT_BALL = 1,
        LOOK_AT_PLAYER = 2,
        LOOK_AT_RIM = 3,
        LOOK_AT_DIRECTION = 4,
    }
}
