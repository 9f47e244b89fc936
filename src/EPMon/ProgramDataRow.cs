/*
 * Holds one recorded sample: a step number, a time, two pump pressures and a temperature. An
 * integer indexer exposes the five values in column order 0 to 4, so callers can read and write
 * them by position. Any other index throws IndexOutOfRangeException, whose message comes from the
 * language object supplied at construction.
 */
using System;
namespace EPMon;

public class ProgramDataRow
{

    /// <summary>
    /// Step番号を取得または設定します
    /// </summary>
    public int Step;

    /// <summary>
    /// 時刻を取得または設定します
    /// </summary>
    public DateTime Time;

    /// <summary>
    /// ポンプ1圧力を取得または設定します
    /// </summary>
    public float Pump1;

    /// <summary>
    /// ポンプ2圧力を取得または設定します
    /// </summary>
    public float Pump2;

    /// <summary>
    /// 温度を取得または設定します
    /// </summary>
    public float Temp;

    /// <summary>
    /// 言語クラス
    /// </summary>
    private Lag lag;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="lag">言語クラスインスタンス</param>
    public ProgramDataRow(Lag lag)
    {
        // Only the language object is stored here, so the data fields keep their defaults: Step
        // and the floats are 0 and Time is DateTime.MinValue until they are set.
        this.lag = lag;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ProgramDataRow(Lag lag, int step, DateTime time, float pump1, float pump2, float temp)
    {
        this.Step = step;
        this.Time = time;
        this.Pump1 = pump1;
        this.Pump2 = pump2;
        this.Temp = temp;
        this.lag = lag;
    }

    /// <summary>
    /// カスタムプロパティ
    /// </summary>
    /// <param name="index">インデックス</param>
    public object this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return this.Step;
                case 1:
                    return this.Time;
                case 2:
                    return this.Pump1;
                case 3:
                    return this.Pump2;
                case 4:
                    return this.Temp;
                default:
                    // The message is the localized text with the index appended, so index 5 gives
                    // that text followed by "5".
                    throw new IndexOutOfRangeException(this.lag.get_string(Lag.strList.OutOfIndex_No) + index.ToString());
            }
        }
        set
        {
            switch (index)
            {
                case 0:
                    // Values pass through Convert, so a string "12" becomes 12, a null becomes 0,
                    // and text that is not a number throws FormatException.
                    this.Step = Convert.ToInt32(value);
                    return;
                case 1:
                    // Convert.ToDateTime turns null into DateTime.MinValue and parses strings with
                    // the current culture.
                    this.Time = Convert.ToDateTime(value);
                    return;
                case 2:
                    this.Pump1 = Convert.ToSingle(value);
                    return;
                case 3:
                    this.Pump2 = Convert.ToSingle(value);
                    return;
                case 4:
                    this.Temp = Convert.ToSingle(value);
                    return;
                default:
                    throw new IndexOutOfRangeException(this.lag.get_string(Lag.strList.OutOfIndex_No) + index.ToString());
            }
        }
    }
}
