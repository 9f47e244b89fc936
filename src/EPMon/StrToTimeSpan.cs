/*
 * Turns masked time text such as "d.hh:mm:ss", with '_' as blank placeholders, into a TimeSpan.
 * Underscores are removed first. An optional days part before '.' is split off, and the rest is
 * split on ':' into hours, minutes and seconds. A part that is empty or holds one or two spaces
 * becomes 0. Parts after the third are ignored. Each part then goes through Convert.ToInt32, so
 * non-numeric text throws.
 */
using System;

namespace EPMon;

public static class StrToTimeSpan
{
    /// <summary>
    /// 文字列をTimeSpanに変換します
    /// </summary>
    public static TimeSpan Change(string str)
    {
        // Replacing with null deletes every underscore, so "1_:3_:__" becomes "1:3:", which gives
        // 1 hour, 3 minutes and 0 seconds.
        string parseVal = str.Replace("_", null);
        string dayStr = "";
        string hourStr = "0";
        string minutesStr = "0";
        string secondsStr = "0";
        char c = '.';
        if (parseVal.IndexOf(c) < 0)
        {
            // With no '.', the whole text is hours, minutes and seconds, and the days count is 0.
            dayStr = "0";
        }
        else
        {
            // The days value is everything before the separator, so "2.03:00:00" gives 2 days and
            // "12.03:00:00" gives 12.
            dayStr = parseVal.Substring(0, parseVal.IndexOf(c));
            parseVal = parseVal.Substring(parseVal.IndexOf(c) + 1);
        }

        c = ':';
        int count = 0;
        // Split keeps empty entries, so "::" yields three empty parts, and each becomes 0 below.
        foreach (string item in parseVal.Split(c))
        {
            switch (count)
            {
                case 0:
                    {
                        if (item.Length == 0)
                        {
                            hourStr = "0";
                        }
                        else if (item == " ")
                        {
                            hourStr = "0";
                        }
                        else if (item == "  ")
                        {
                            hourStr = "0";
                        }
                        else
                        {
                            hourStr = item;
                        }
                        break;
                    }
                case 1:
                    {
                        if (item.Length == 0)
                        {
                            minutesStr = "0";
                        }
                        else if (item == " ")
                        {
                            minutesStr = "0";
                        }
                        else if (item == "  ")
                        {
                            minutesStr = "0";
                        }
                        else
                        {
                            minutesStr = item;
                        }
                        break;
                    }
                case 2:
                    {
                        if (item.Length == 0)
                        {
                            secondsStr = "0";
                        }
                        else if (item == " ")
                        {
                            secondsStr = "0";
                        }
                        else if (item == "  ")
                        {
                            secondsStr = "0";
                        }
                        else
                        {
                            secondsStr = item;
                        }
                        break;
                    }
            }
            // Only counts 0 to 2 are used, so "1:2:3:4" ignores the 4.
            count++;
        }

        // A part that was never reached counts as 0, so "5" alone gives 5 hours, as the mask's
        // "5_:__:__" does; values above normal limits carry over, so 90 minutes gives 1 h 30 min.
        return new TimeSpan(
                Convert.ToInt32(dayStr),
                Convert.ToInt32(hourStr),
                Convert.ToInt32(minutesStr),
                Convert.ToInt32(secondsStr));
    }
}
