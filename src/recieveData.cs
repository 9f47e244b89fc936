/// <summary>
/// Delegate for a method taking one float named temp and returning nothing.
/// </summary>
public delegate void RecieveData(float temp);
