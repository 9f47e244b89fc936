/// <summary>
/// 上り勾配、下り勾配、未定
/// </summary>
public enum enumSlope : byte
{
    Positive,Negative,NotYet
}
