/// <summary>
/// Nine byte-backed values, from Left at 0 through Stop at 8.
/// </summary>
public enum enumBtnMove : byte
{
    Left, Right, Up, Down, LeftEnd, RightEnd, LeftScroll, RightScroll, Stop
}
