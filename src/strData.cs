/*
 * Holds one sample of the values DataStrage records. The constructor stamps the sample with
 * DateTime.Now instead of taking a time as a parameter.
 */
using System;
using System.Collections.Generic;

public struct strData {
    public DateTime Jikoku;
    public float SV;
    public float PV;
    public TempState OpState;
    public string AlState;
    public bool OnTime;
    public float MV;
    public enumRefrigerator RefState;
    public enumValveState ValveState;

    public strData(bool ontime, float sv, float pv, TempState op, List<AlarmState> al, float mv, enumRefrigerator rstate, enumValveState vstate) {
        OnTime = ontime;
        Jikoku = DateTime.Now;
        SV = sv;
        PV = pv;
        OpState = op;
        MV = mv;
        RefState = rstate;
        this.AlState = "";
        // Each alarm is followed by a slash, so an empty list gives an empty string.
        foreach (AlarmState a in al) {
            AlState = AlState + a.ToString() + "/";
        }
        ValveState = vstate;
    }
}
