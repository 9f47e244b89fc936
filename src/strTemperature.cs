using System;
using EPMon;

/// <summary>
/// One point of the graph. Each mode (live or imported data) keeps the running maximum and
/// minimum of the values the graph draws, which GraphPanel.AutoScale reads.
/// </summary>
public struct strTemperature
{
    public float SV;
    public float PV;
    public float MV;

    public static float NewMax;
    public static float NewMin;
    public static float OldMax;
    public static float OldMin;

    // True until the first point of the mode after Clear sets both its maximum and minimum.
    private static bool isNewEmpty = true;
    private static bool isOldEmpty = true;

    public strTemperature(float sv, float pv, float mv, GraphMode mode)
    {
        SV = sv;
        PV = pv;
        MV = mv;

        // 4999 and above is the gap marker (5000) that the graph does not draw.
        if (sv >= 4999.0f)
        {
            return;
        }

        float max = Math.Max(sv, pv);
        float min = Math.Min(sv, pv);
        // MV is drawn, and so scaled, only while it is shown.
        if (BulletinBoard.ShowMV)
        {
            max = Math.Max(max, mv);
            min = Math.Min(min, mv);
        }

        if (mode == GraphMode.New)
        {
            NewMax = isNewEmpty ? max : Math.Max(NewMax, max);
            NewMin = isNewEmpty ? min : Math.Min(NewMin, min);
            isNewEmpty = false;
        }
        else
        {
            OldMax = isOldEmpty ? max : Math.Max(OldMax, max);
            OldMin = isOldEmpty ? min : Math.Min(OldMin, min);
            isOldEmpty = false;
        }
    }

    /// <summary>
    /// Forgets the maximum and minimum of the mode, so the next point sets both.
    /// </summary>
    public static void Clear(GraphMode mode)
    {
        if (mode == GraphMode.New)
        {
            isNewEmpty = true;
        }
        else
        {
            isOldEmpty = true;
        }
    }
}
