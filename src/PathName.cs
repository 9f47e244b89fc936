using System.IO;
using System.Runtime;

/// <summary>
/// ディレクトリを生成する
/// </summary>
public static class PathName
{
    /// <summary>
    /// Every path ends in a backslash, so callers can append a file name directly without adding a
    /// separator.
    /// </summary>
    public static string PrgSettingPath = @"c:\Epmon\PrgSettings\";
    public static string AlarmLogPath = @"c:\Epmon\AlarmLog\";
    public static string InitSettingPath = @"c:\Epmon\InitSetting\";
    public static string ExceptionLog = @"c:\Epmon\ExceptionLog\";
    public static string HistoricalData = @"c:\Epmon\HistoricalData\";
    public static string PictureData = @"c:\Epmon\PictureData\";
    public static string EEPROM = @"c:\Epmon\EEPROM\";
    public static string Help = @"c:\Epmon\Help\";
    public static string ParameterPathForNCB = "c:\\Epmon\\ParamterForNCB\\";
    public static string ParameterPathForLTI = "c:\\Epmon\\ParamterForLTI\\";
    public static string AutoTunning = "c:\\Epmon\\AutoTunning\\";
    public static string Debug = "c:\\Epmon\\Debug\\";

    /// <summary>
    /// EPMonフォルダを初期化
    /// </summary>
    public static void MakeDirectory()
    {
        // CreateDirectory does nothing for a folder that already exists, so this is safe to call
        // on every start; a missing drive or access denial throws instead.
        Directory.CreateDirectory(PathName.PrgSettingPath);
        Directory.CreateDirectory(PathName.AlarmLogPath);
        Directory.CreateDirectory(PathName.InitSettingPath);
        Directory.CreateDirectory(PathName.ExceptionLog);
        Directory.CreateDirectory(PathName.HistoricalData);
        Directory.CreateDirectory(PathName.PictureData);
        Directory.CreateDirectory(PathName.EEPROM);
        Directory.CreateDirectory(PathName.Help);
        Directory.CreateDirectory(PathName.ParameterPathForNCB);
        Directory.CreateDirectory(PathName.ParameterPathForLTI);
        Directory.CreateDirectory(PathName.AutoTunning);
        Directory.CreateDirectory(PathName.Debug);
    }
}
