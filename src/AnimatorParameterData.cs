/*
 * Gathers animation parameter names as compile-time string constants: one motion-number name and
 * sixteen trigger names, all lowercase except Motion_Number.
 */
using UnityEngine;

public static class AnimatorParameterData
{
	/// <summary>
	/// Being const, these values are copied into calling code at compile time, so a change needs
	/// callers rebuilt; any lookup by these strings also depends on exact case.
	/// </summary>
	public const string PARAM_INT_MOTION_NUMBER				= "Motion_Number";
	public const string PARAM_TRIGGER_DRIBBLE				= "dribble";
	public const string PARAM_TRIGGER_SHOOT					= "shoot";
	public const string PARAM_TRIGGER_MOVE					= "move";
	public const string PARAM_TRIGGER_PASS					= "pass";
	public const string PARAM_TRIGGER_RECEIVE				= "receive";
	public const string PARAM_TRIGGER_IDLE					= "idle";
	public const string PARAM_TRIGGER_RUN					= "run";
	public const string PARAM_TRIGGER_WALK					= "walk";
	public const string PARAM_TRIGGER_DEFENSE				= "defense";
	public const string PARAM_TRIGGER_RESET					= "reset";
	public const string PARAM_TRIGGER_GOAL					= "goal";
	public const string PARAM_TRIGGER_POSE					= "pose";
	public const string PARAM_TRIGGER_REBOUND				= "rebound";
	public const string PARAM_TRIGGER_BLOCK					= "block";
	public const string PARAM_TRIGGER_STEAL					= "steal";
	public const string PARAM_TRIGGER_SKILL					= "skill";
}
