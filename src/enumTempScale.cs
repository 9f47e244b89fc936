/// <summary>
/// 温度の目盛
/// </summary>
public enum enumTempScale
{
    Cd1 = 1, Cd2 = 2, Cd5 = 5, Cd10 = 10, Cd20 = 20
}
