/// <summary>
/// Values are ASCII digit codes, so OFF is 48 and ON is 49.
/// </summary>
public enum enumCooling:byte
{
    OFF = (byte)'0', ON = (byte)'1'
}
