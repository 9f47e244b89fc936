/// <summary>
/// ヒーター出力強弱
/// </summary>
public enum enumStrength : byte
{
    Weak = 0x31, Strong = 0x30
}
