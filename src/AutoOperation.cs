/// <summary>
/// 自動運転
/// </summary>
public enum AutoOperation : byte
{
    Stop,
    Run,
    Pause,
    WaitTemp
}
