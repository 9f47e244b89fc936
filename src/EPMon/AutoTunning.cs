/*
 * Holds auto-tuning snapshots and estimates a rise rate and a lag from timed temperature readings.
 * TimeAndTemp stamps each PV reading with the current time. CalcParam keeps a sliding window of
 * these readings and, once the window is full, compares each new reading with the oldest one to
 * keep the steepest rise seen so far. Its R, L and DeltaT properties convert the stored values to
 * their reporting units. StartTime and StartTemp must be set before sampling begins, because the
 * lag estimate is measured from them.
 */
using System;
using System.Collections.Generic;

namespace EPMon
{
    public struct AutoTunningParameter
    {
        public float PV;        //tŽ
        public float SV;        //®Œ
        public float R;         //L^
        public float L;         //D
        public float L_;        // Ü±D
        public float P;         //
        public float I;         //Ï
        public float D;         //·
        public float P_;        // Ückƒ
        public float I_;        // Ückƒ
        public float D_;        // Ückƒ
        public AutoTestState State;
        public DateTime Time;
        public float StartTemp; //jtŽ
        public DateTime StartTime; //jŽÔ
        public AutoTunningParameter(float sv, float pv, float r, float l, float l_, float p, float i,
                float d, float p_, float i_, float d_, AutoTestState state,
                float startTemp, DateTime startTime)   //±ÌÛl
        {
            // Time is stamped when the snapshot is built rather than passed in, so it records
            // construction time, not the time of the readings.
            Time = DateTime.Now;
            SV = sv;
            PV = pv;
            R = r;
            L = l;
            L_ = l_;
            P = p;
            I = i;
            D = d;
            P_ = p_;
            I_ = i_;
            D_ = d_;
            State = state;
            StartTemp = startTemp;
            StartTime = startTime;
        }
    }

    public struct TimeAndTemp
    {
        public DateTime Time;
        public float PV;

        public TimeAndTemp(float pv)
        {
            Time = DateTime.Now;
            PV = pv;
        }
    }

    public class CalcParam : Queue<TimeAndTemp>
    {
        private int maxCnt; //L[Nmè

        private DateTime startTime; //jŽÔ
        private float startTemp;    //jtŽ
        private double r;           //L^
        private double l;           //D qŽ‘ŠRÔx
        private double deltaT = 0;     //tñø
        public CalcParam(int max)
        {
            maxCnt = max;
        }

        public DateTime StartTime
        {
            set { startTime = value; }
        }

        public float StartTemp
        {
            get { return startTemp; }
            set { startTemp = value; }
        }
        public new void Enqueue(TimeAndTemp NowData)
        {
            base.Enqueue(NowData);
            // After the queue first reaches maxCnt items, each call adds one item and removes one,
            // so Count stays at maxCnt. The else branch cannot run again until the queue is
            // cleared, and r can then only grow.
            if (Count >= maxCnt)
            {
                TimeAndTemp OldData = Peek();
                Dequeue();

                TimeSpan diffTime = NowData.Time - OldData.Time;
                TimeSpan sinceStart = OldData.Time - startTime;

                // The test and the stored r use the same scaling. Example: an old reading of 30.0
                // and a new one of 31.2 taken 2000 ms apart give 1.2*100/(2000*120) = 0.0005. If
                // that beats the previous peak it becomes r, and R then reads 0.5.
                if ((NowData.PV - OldData.PV) * 100 / (diffTime.TotalMilliseconds * 120) > r)
                {
                    deltaT = NowData.PV - OldData.PV;
                    r = (NowData.PV - OldData.PV) / diffTime.TotalMilliseconds;
                    r = Convert.ToSingle(r * 100 / 120);   //IÔl
                    // Continuing the example with 10000 ms since start and a start temperature of
                    // 25: (30-25)/(31.2-25) ≈ 0.806 gives 8064.5 ms, which scales to about 6720,
                    // so L reads about 6.72. DeltaT reads 1.2/10 = 0.12.
                    l = sinceStart.TotalMilliseconds
                        * ((OldData.PV - startTemp) / (NowData.PV - startTemp)); //jŽÔ‚©‚ç~‚Í®Ô
                    l = Convert.ToSingle(l * 100 / 120);
                }
            }
            else
            {
                deltaT = 0;
                r = 0;
            }
        }

        public float L
        {
            // l is held in milliseconds and r per millisecond; L divides by 1000 and R multiplies
            // by 1000 to express them per second.
            get { return Convert.ToSingle(l / 1000); }
        }

        public float R
        {
            get { return Convert.ToSingle(r * 1000); }
        }

        public float DeltaT
        {
            get { return Convert.ToSingle(deltaT / 10); }
        }
    }
}
