//2000番台
public enum ComAlarm
{
    /// <summary>
    /// Codes start at 2000, apart from AlarmState values, which start at 1000.
    /// </summary>
    BccErrorMaster = 2000,
    TimeoutError =2001,
    DataFormatErrorMaster =2002,
    BccErrorSlave =2003,
    DataFormatErrorSlave = 2004,
    NotStartSTX = 2005,
    NotEndETX = 2006,
    CommandError = 2007,
    OtherError =2008
}
