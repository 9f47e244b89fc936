/// <summary>
/// The main window's state as the status bar at its foot reads it.
/// </summary>
public struct MonitorInfomation
{
    public enumComState comState;
    public TempState tempState;
}
