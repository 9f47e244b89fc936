/// <summary>
/// Delegate for a parameterless method returning a MonitorInfomation value.
/// </summary>
public delegate MonitorInfomation DelegateProvideStatus();
