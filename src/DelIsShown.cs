/// <summary>
/// Delegate for a method taking one bool and returning nothing.
/// </summary>
public delegate void DelIsShown(bool data);
