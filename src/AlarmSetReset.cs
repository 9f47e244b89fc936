/// <summary>
/// Byte-backed two-state value, with Set as 0 and Reset as 1.
/// </summary>
public enum AlarmSetReset : byte
{
    Set,
    Reset
}
