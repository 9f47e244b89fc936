/// <summary>
/// 検索モード
/// </summary>
public enum ScrollMode : byte
{
    None, Left, Right
}
