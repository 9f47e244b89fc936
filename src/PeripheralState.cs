/// <summary>
/// Byte-backed two-state value, with OFF as 0 and ON as 1.
/// </summary>
public enum PeripheralState : byte
{
    OFF, ON
}
