/// <summary>
/// Byte-backed two-state value, with Stop as 0 and Play as 1.
/// </summary>
public enum PlayStopState : byte
{
    Stop, Play
}
