/// <summary>
/// Byte-backed step values, from Stop at 0 through Delay2 at 5.
/// </summary>
public enum AutoTestState : byte
{
    Stop,
    WaitPreTemp,
    Delay1,
    HeaterOn,
    WaitDrop,
    Delay2
}
