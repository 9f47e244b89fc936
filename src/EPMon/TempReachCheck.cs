/*
 * Keeps a sliding window of recent temperature samples and decides whether the temperature has
 * settled within sv ± range. Enqueue caps the window at Quantity. It recomputes InLimit only once
 * the window overflows, so InLimit stays false while the window fills.
 */
using System;
using System.Collections.Generic;

namespace EPMon;

public class TempReachCheck : Queue<float>
{
    /// <summary>
    /// The band is inclusive: with sv 100 and range 2, samples from 98 to 102 count as in limit.
    /// </summary>
    float sv, range;

    bool inLimit;

    int Quantity;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TempReachCheck(float settingval, float rag, int quantity)
    {
        sv = settingval;
        range = rag;
        Quantity = quantity;
    }

    // 設定値を設定します
    public float SV { set { sv = value; } }

    // 設定範囲を設定します
    public float Range { set { range = value; } }

    /// <summary>
    /// 一致しないインデックスを返却します
    /// </summary>
    public int OutOfRangeIndex
    {
        get
        {
            int count = 0;
            int num = this.Count;
            foreach (float temp in this)
            {
                count++;
                if ((temp > sv + range) || (temp < sv - range))
                {
                    // For [99, 105, 100, 101], the 105 is the second sample, so this gives 4 - 2 =
                    // 2, which is the count of newest samples after the last outlier. With no
                    // outlier, the result is Count.
                    num = this.Count - count;
                }
            }
            return num;
        }
    }

    /// <summary>
    /// 要素を追加します
    /// </summary>
    /// <param name="item">要素</param>
    public new void Enqueue(float item)
    {
        base.Enqueue(item);
        if (this.Count > Quantity)
        {
            this.Dequeue();
            foreach (float temp in this)
            {
                if ((temp > sv + range) || (temp < sv - range))
                {
                    this.inLimit = false;
                    return;
                }
                // InLimit ends true only if every sample passes, because the first outlier returns
                // false at once.
                this.inLimit = true;
            }
        }
        else this.inLimit = false;
    }

    /// <summary>
    /// Because Clear and Enqueue hide the base methods with new, a call through a
    /// Queue&lt;float&gt; reference reaches the base methods and leaves InLimit unchanged.
    /// </summary>
    public new void Clear()
    {
        base.Clear();
        this.inLimit = false;
    }

    /// <summary>
    /// 制御範囲内かを取得します
    /// </summary>
    public bool InLimit { get { return this.inLimit; } }
}
