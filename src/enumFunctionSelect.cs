/// <summary>
/// Byte-backed choice, with Delete as 0 and Export as 1.
/// </summary>
public enum enumFunctionSelect : byte
{
    Delete, Export
}
