/// <summary>
/// Delegate for a parameterless method that returns a strData value.
/// </summary>
public delegate strData StrageMethod();
