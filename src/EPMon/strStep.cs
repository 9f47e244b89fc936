/*
 * Holds one program step's settings: hold time, pump 1 and pump 2 pressures, and temperature. Each
 * is stored as an untyped object. An indexer maps 0 to 3 to those fields in that order. Unlike
 * ProgramDataRow's indexer, it does no conversion, so values are returned exactly as they were
 * stored.
 */
using System;
using EPMon;

namespace EPMon;

public struct strStep
{
    /// <summary>
    /// 保持時間を取得または設定します
    /// </summary>
    public object Time;

    /// <summary>
    /// ポンプ1圧力を取得または設定します
    /// </summary>
    public object Pump1;

    /// <summary>
    /// ポンプ2圧力を取得または設定します
    /// </summary>
    public object Pump2;

    /// <summary>
    /// 温度を取得または設定します
    /// </summary>
    public object Temp;

    /// <summary>
    /// 言語クラス
    /// </summary>
    private Lag lag;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public strStep(Lag lag, object time, object pump1, object pump2, object temp)
    {
        this.Time = time;
        this.Pump1 = pump1;
        this.Pump2 = pump2;
        this.Temp = temp;
        // The language object is kept only for the indexer's error text on an invalid index.
        this.lag = lag;
    }

    /// <summary>
    /// カスタムプロパティ
    /// </summary>
    /// <param name="index">インデックス値</param>
    public object this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return this.Time;
                case 1:
                    return this.Pump1;
                case 2:
                    return this.Pump2;
                case 3:
                    return this.Temp;
                default:
                    // Index 4 or any negative index throws, with the localized text followed by
                    // the index.
                    throw new IndexOutOfRangeException(this.lag.get_string(Lag.strList.OutOfIndex_No) + index.ToString());
            }
        }

        // strStep is a struct, so the setter changes only the copy it is called on. To update a
        // step held in a collection, read it out, set the value, and store it back.
        set
        {
            switch (index)
            {
                case 0:
                    this.Time = value;
                    return;
                case 1:
                    this.Pump1 = value;
                    return;
                case 2:
                    this.Pump2 = value;
                    return;
                case 3:
                    this.Temp = value;
                    return;
                default:
                    throw new IndexOutOfRangeException(this.lag.get_string(Lag.strList.OutOfIndex_No) + index.ToString());
            }
        }
    }
}
