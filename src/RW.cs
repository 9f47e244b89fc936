/// <summary>
/// Values are the ASCII codes of R and W, 82 and 87.
/// </summary>
public enum RW : byte
{
    Read = (byte)'R',
    Write = (byte)'W'
}
