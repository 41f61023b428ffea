/// <summary>
/// 選手パラメータの種類。1～9 の順は PlayerData のパラメータ並び（ToParameterArray）と同じで、
/// シューズの rise_type もこの値を持つ。
/// </summary>
public enum ParamType
{
    Non = 0,
    UNDEFINED = 0,
    InsideShoot = 1,
    OutsideShoot = 2,
    Dribble = 3,
    Pass = 4,
    Rebound = 5,
    Block = 6,
    Steal = 7,
    Passcut = 8,
    Stamina = 9,
}
