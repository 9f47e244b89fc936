/// <summary>
/// 冷却器の状態
/// </summary>
public enum enumRefrigerator : byte
{
    On, Off, Heat, Defrost
}
