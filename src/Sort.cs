/// <summary>
/// 表示並び
/// </summary>
public enum Sort : byte
{
    NewFirst, OldFirst
}
