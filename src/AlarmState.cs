/// <summary>
/// Alarm codes are numbered from 1000 and kept apart from the 2000 range used by communication
/// errors.
/// </summary>
public enum AlarmState
{
    None,
    A_1 = 1000,     //サーモガード
    A_0 = 1001, // 高温警報
    A_2 = 1002, // 低温警報
    A_5 = 1003, // プロパティ値エラー
    A_14 = 1004, // レンジ外設定エラー
    F_1 = 1005, // モニタ異常
    F_7 = 1006, // ヒータ線断線
    A_4 = 1007, // N2値のアラーム(使えない)
    F_0 = 1008, // 校正中に停止
    F_12 = 1009 // コントローラプロパティエラー
};
