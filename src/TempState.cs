/// <summary>
/// Byte-backed state, with Stop as 0, Run as 1 and Error as 2.
/// </summary>
public enum TempState : byte
{
    Stop, Run, Error
}
