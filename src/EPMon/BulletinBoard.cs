/*
 * Tracks whether a temperature series has turned down from its peak, and keeps program-wide
 * settings that are loaded from and saved to a comma-separated InitSetting.dat. SlopeDetect
 * records each value and compares it with the highest value so far. BulletinBoard exposes static
 * fields that other code reads; Read fills FullPathName, PortName and IntervalSecond, and Save
 * writes them back in the same order. Both file routines take the text encoding from the Lag
 * strings, so they must use the same Lag setting for a saved file to read back correctly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EPMon
{
    public class SlopeDetect : List<float>
    {
        /// <summary>
        /// Slope stays NotYet only until the first Add; every Add after that sets it to Positive or
        /// Negative.
        /// </summary>
        private enumSlope slope = enumSlope.NotYet;
        /// <summary>
        /// Because the starting peak is -40, a reading at or below -40 never becomes the peak, and
        /// NegativeTime stays unset for it.
        /// </summary>
        private float MaxTemp = -40;
        private DateTime negativeTime;

        public new void Add(float val)
        {
            base.Add(val);

            if (val > MaxTemp)
            {
                MaxTemp = val;
                // NegativeTime holds the time the current peak was recorded, not the time a drop
                // was detected.
                negativeTime = DateTime.Now;
            }

            // A value more than 0.05 below the peak counts as falling. With a peak of 50.00, 49.96
            // stays Positive and 49.94 turns Negative. A later value back within 0.05 of the peak
            // turns it Positive again.
            if (val < (MaxTemp - 0.05f))
            {
                slope = enumSlope.Negative;
            }
            else
            {
                slope = enumSlope.Positive;
            }
        }

        public DateTime NegativeTime
        {
            get { return negativeTime; }
        }

        public enumSlope Slope
        {
            get { return slope; }
        }

        /// <summary>
        /// Resets the peak tracking as well as the items, unlike the List Clear it hides. A call
        /// made through a List&lt;float&gt; reference runs List.Clear and skips this reset.
        /// </summary>
        public new void Clear()
        {
            slope = enumSlope.NotYet;
            MaxTemp = -40;
            negativeTime = new DateTime();
            base.Clear();
        }
    }

    public static class BulletinBoard
    {
        public static string ModelName;

        public static DateTime PrgStartTime;
        public static DateTime CtrlStartTime;
        public static DateTime ComStartTime;

        public static string FullPathName = "";
        public static bool isFormActivate = false;

        public static string PortName = "";
        public static int IntervalSecond = 1;

        public static bool ShowMV = false;

        public static string ParameterFileName;

        public static void Read(Lag lag)
        {
            // PrgStartTime is set on every call, even when the settings file does not exist.
            PrgStartTime = DateTime.Now;

            string path = PathName.InitSettingPath + "InitSetting.dat";

            StreamReader st = null;
            string data = "";

            // A missing or unreadable file leaves data empty, so the static fields keep their
            // current values.
            if (File.Exists(path) == true)
            {
                try
                {
                    st = new StreamReader(new FileStream(path,
                                          FileMode.Open, FileAccess.Read,
                                                                FileShare.ReadWrite
                                          ), Encoding.GetEncoding(lag.get_string(Lag.strList.Encode)));

                    data = st.ReadToEnd();
                }
                catch
                {
                }
                finally
                {
                    if (st != null) st.Close();
                }
            }

            if (data.Length > 0)
            {
                //CSVŒ`®‚ÉŠi”[‚³‚ê‚½ƒeƒLƒXƒg•¶‚©‚çmac‚ğæ‚èo‚·
                char[] delimiterChars = { ',' };
                int ix = 0;

                // Fields are mapped by position: a file with fewer than three fields changes only
                // the leading ones, and any extra fields are ignored. The IntervalSecond
                // conversion sits outside the try, so a non-integer third field throws out of
                // Read.
                foreach (string chips in data.Split(delimiterChars))
                {
                    switch (ix)
                    {
                        case 0: //ƒtƒ@ƒCƒ‹–¼
                            FullPathName = chips;
                            break;
                        case 1: //ƒ|[ƒg‚Ì–¼‘O
                            PortName = chips;
                            break;
                        case 2:
                            IntervalSecond = Convert.ToInt32(chips);
                            break;
                    }
                    ix++;
                }
            }
        }

        public static void Save(Lag lag)
        {
            Save(FullPathName, lag);
        }


        public static void Save(string fullPathName, Lag lag)
        {
            string path = PathName.InitSettingPath + "InitSetting.dat";
            // The three values are written as one comma-joined line with no header, which Read
            // splits on commas. A comma inside the path or the port name would shift the fields on
            // reading.
            string writedata = fullPathName + "," + PortName + "," + IntervalSecond.ToString();

            StreamWriter st = null;

            try
            {
                // FileMode.Create truncates any existing file before writing.
                st = new StreamWriter(new FileStream(
                                                            path,
                                                            FileMode.Create,
                                                            FileAccess.Write,
                                                            FileShare.ReadWrite
                                                        )
                                                        , Encoding.GetEncoding(lag.get_string(Lag.strList.Encode))
                                        );

                st.Write(writedata);

            }
            catch (IOException)
            {
                // Only IOException is reported to the user; any other exception propagates out of
                // Save.
                MessageBox.Show(lag.get_string(Lag.strList.File_W_err));
            }
            finally
            {
                if (st != null) st.Close();
            }
        }
    }
}
