/// <summary>
/// Delegate for a parameterless method that returns a bool result.
/// </summary>
public delegate bool IsTempConnection();
