/// <summary>
/// Byte-backed two-state value, with Stop as 0 and Run as 1.
/// </summary>
public enum enumComState : byte
{
    Stop, Run
}
