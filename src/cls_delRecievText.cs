/// <summary>
/// Delegate for a method taking one string and returning nothing.
/// </summary>
public delegate void delRecievText(string str);
