using System.IO;
using System.Runtime;

/// <summary>
/// ディレクトリを生成する
/// </summary>
public static class PathName
{
    /// <summary>
    /// Every path ends in a separator, so callers can append a file name directly without adding a
    /// separator.
    /// </summary>
    public static string PrgSettingPath = Local(@"c:\Epmon\PrgSettings\");
    public static string AlarmLogPath = Local(@"c:\Epmon\AlarmLog\");
    public static string InitSettingPath = Local(@"c:\Epmon\InitSetting\");
    public static string ExceptionLog = Local(@"c:\Epmon\ExceptionLog\");
    public static string HistoricalData = Local(@"c:\Epmon\HistoricalData\");
    public static string PictureData = Local(@"c:\Epmon\PictureData\");
    public static string EEPROM = Local(@"c:\Epmon\EEPROM\");
    public static string Help = Local(@"c:\Epmon\Help\");
    public static string ParameterPathForNCB = Local("c:\\Epmon\\ParamterForNCB\\");
    public static string ParameterPathForLTI = Local("c:\\Epmon\\ParamterForLTI\\");
    public static string AutoTunning = Local("c:\\Epmon\\AutoTunning\\");
    public static string Debug = Local("c:\\Epmon\\Debug\\");

    /// <summary>
    /// On Windows the folder as written. Elsewhere a backslash is no separator, so the same tree is
    /// made below the working folder: @"c:\Epmon\HistoricalData\" becomes
    /// "(working folder)/Epmon/HistoricalData/".
    /// </summary>
    private static string Local(string windowsPath)
    {
        if (Path.DirectorySeparatorChar == '\\')
        {
            return windowsPath;
        }
        return Path.GetFullPath(windowsPath.Substring(3).Replace('\\', '/'));
    }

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
