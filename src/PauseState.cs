/// <summary>
/// Byte-backed two-state value, with Off as 0 and On as 1.
/// </summary>
public enum PauseState : byte
{
    Off, On
}
