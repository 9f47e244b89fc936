/// <summary>
/// ヒーターかコンプレッサー
/// </summary>
public enum enumHeaterOrComp : byte
{
    BothOFF =(byte)'0',Heater=(byte)'1',Comp=(byte)'2',BothON =(byte)'3'
}
