/// <summary>
/// 弱or強
/// </summary>
public enum enumValveState : byte
{
    Powerful = (byte)'0', Weak = (byte)'1'
}
