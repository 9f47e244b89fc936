/// <summary>
/// 時間の目盛
/// </summary>
public enum enumTimeScale
{
    /// <summary>
    /// Each value is a step in seconds, for example Hour2 = 2 * 60 * 60 = 7200.
    /// </summary>
    Sec5 = 5, Sec10 = 10, Sec30 = 30, Min1 = 1 * 60, Min2 = 2 * 60, Min5 = 5 * 60, Min10 = 10 * 60, Min30 = 30 * 60, Hour1 = 1 * 60 * 60, Hour2 = 2 * 60 * 60, Hour4 = 4 * 60 * 60, Hour6 = 6 * 60 * 60
}
