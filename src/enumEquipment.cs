/// <summary>
/// 信変箱or試験室 or 不明
/// </summary>
public enum enumEquipment : byte
{
    NCB, LTI, DontCare
}
