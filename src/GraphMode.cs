/// <summary>
/// グラフ
/// </summary>
public enum GraphMode : byte
{
    New,
    Old
}
