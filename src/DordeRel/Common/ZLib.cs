using System;
using System.Globalization;
using System.Text;

namespace DordeRel.Common
{
    /// <summary>
    /// Text helpers for menus, scores and file names.
    /// </summary>
    public static class ZLib
    {
        /// <summary>
        /// Pads the text with leading zeros to the width: "1" gives "01".
        /// </summary>
        public static string AddNulls(string text, int width = 2)
        {
            return text.PadLeft(width, '0');
        }

        /// <summary>
        /// The text followed by the addition count times ("Loading" + "..").
        /// </summary>
        public static string Addstrings(string text, string addition, int count)
        {
            StringBuilder builder = new StringBuilder(text);
            for (int i = 0; i < count; i++)
                builder.Append(addition);
            return builder.ToString();
        }

        /// <summary>
        /// A whole number with its thousands separated by spaces: 1 234 567.
        /// </summary>
        public static string IntToText(this long number)
        {
            NumberFormatInfo format = new NumberFormatInfo { NumberGroupSeparator = " " };
            return number.ToString("#,0", format);
        }

        /// <summary>
        /// A number with two decimals.
        /// </summary>
        public static string FloatToText(this float number)
        {
            return number.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Breaks the text into lines of at most lineWidth characters at spaces, keeping at most maxLines lines.
        /// </summary>
        public static string WrapText(string text, int lineWidth, int maxLines)
        {
            StringBuilder result = new StringBuilder();
            int lines = 0;
            foreach (string paragraph in text.Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > lineWidth)
                    {
                        if (!AppendLine(result, line, ref lines, maxLines))
                            return result.ToString();
                        line = word;
                    }
                    else
                        line = line.Length > 0 ? line + " " + word : word;
                }
                if (!AppendLine(result, line, ref lines, maxLines))
                    return result.ToString();
            }
            return result.ToString();
        }

        /// <summary>
        /// Wraps the text of the builder in place, as the string version does.
        /// </summary>
        public static void WrapText(StringBuilder text, int lineWidth, int maxLines)
        {
            string wrapped = WrapText(text.ToString(), lineWidth, maxLines);
            text.Clear().Append(wrapped);
        }

        private static bool AppendLine(StringBuilder result, string line, ref int lines, int maxLines)
        {
            if (lines >= maxLines)
                return false;
            if (lines > 0)
                result.Append('\n');
            result.Append(line);
            lines++;
            return true;
        }

        /// <summary>
        /// A time given in ticks as hours, minutes and seconds: 12:05:09.
        /// </summary>
        public static string DateTimeToTextHours(long ticks)
        {
            TimeSpan time = new TimeSpan(ticks);
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (long)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// The date as day.month.year.
        /// </summary>
        public static string DateToGeneralText(DateTime date)
        {
            return date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        public static float ParseFloat(string text)
        {
            return float.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A share of hit points (0..1) as a percentage.
        /// </summary>
        public static string HitPointText(float share)
        {
            return Math.Max(0, (int)Math.Ceiling(share * 100)) + "%";
        }
    }
}
