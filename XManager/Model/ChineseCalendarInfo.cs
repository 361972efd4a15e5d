using System;
using System.Globalization;

namespace XManager.Model
{
    /// <summary>
    /// 农历：the lunar month and day of a date, and weekday numbers.
    /// </summary>
    public class ChineseCalendarInfo
    {
        private static readonly ChineseLunisolarCalendar _calendar = new ChineseLunisolarCalendar();
        private static readonly string[][] _dayNames =
        {
            new[] { "星期一", "周一", "礼拜一", "Monday" },
            new[] { "星期二", "周二", "礼拜二", "Tuesday" },
            new[] { "星期三", "周三", "礼拜三", "Wednesday" },
            new[] { "星期四", "周四", "礼拜四", "Thursday" },
            new[] { "星期五", "周五", "礼拜五", "Friday" },
            new[] { "星期六", "周六", "礼拜六", "Saturday" },
            new[] { "星期日", "星期天", "周日", "礼拜天", "Sunday" },
        };

        public ChineseCalendarInfo(DateTime date)
        {
            int year = _calendar.GetYear(date);
            int month = _calendar.GetMonth(date);
            int leap = _calendar.GetLeapMonth(year);
            // In a leap year the leap month and those after it are numbered one past their name.
            LunarMonth = leap > 0 && month >= leap ? month - 1 : month;
            LunarDay = _calendar.GetDayOfMonth(date);
        }

        public int LunarMonth { get; private set; }

        public int LunarDay { get; private set; }

        /// <summary>
        /// 星期几：1 Monday … 7 Sunday, for Chinese or English day names or those of the current
        /// culture; 0 for anything else.
        /// </summary>
        public static int GetIntWeekDay(string dayName)
        {
            string name = (dayName ?? "").Trim();
            for (int i = 0; i < 7; i++)
            {
                DayOfWeek day = (DayOfWeek)((i + 1) % 7);
                if (Array.Exists(_dayNames[i], n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                    || string.Equals(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day), name, StringComparison.OrdinalIgnoreCase))
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }
}
