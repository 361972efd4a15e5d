// Part of the SQL Server stand-in (see TSqlDriver.cs): the T-SQL functions and collations that
// SQLite lacks, registered on every connection the driver opens.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// T-SQL scalar functions with SQL Server's results, and the collations of the schema's
    /// text (case-insensitive, trailing blanks ignored) and datetime columns (compared as dates).
    /// </summary>
    public static class TSqlFunctions
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd", "yyyyMMdd HH:mm:ss",
            "yyyy/MM/dd HH:mm:ss.FFFFFFF", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd", "yyyy-M-d H:m:s", "yyyy-M-d", "yyyy/M/d H:m:s", "yyyy/M/d",
            // SQL Server's default month/day/year order, as DateTime.ToString() writes it in an
            // invariant or US culture.
            "M/d/yyyy H:m:s", "M/d/yyyy h:m:s tt", "M/d/yyyy"
        };

        private static readonly Regex DateBlanks = new Regex(@" *([-/]) *");
        private static readonly Regex StoredDateTime = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        public static void Register(SqliteConnection connection)
        {
            // Ordering follows uppercase code units after trailing blanks are trimmed, so
            // punctuation and letters can sort differently from SQL Server's default
            // case-insensitive collations, which sort linguistically.
            connection.CreateCollation("TSQLTEXT", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
            connection.CreateCollation("TSQLDATE", CompareDates);
            connection.CreateFunction("tsql_convert", (Func<object[], object>)(args => ConvertTo((string)args[0], args[1], args.Length > 2 ? args[2] : null)), true);
            connection.CreateFunction("getdate", () => DateTime.Now.ToString(TSqlCommand.DateTimeFormat, Invariant), false);
            // Guid.ToString writes lowercase hex digits, while SQL Server gives uppercase ones
            // when a NEWID value is converted to text.
            connection.CreateFunction("newid", () => Guid.NewGuid().ToString(), false);
            connection.CreateFunction("len", (object s) => IsNull(s) ? (object)DBNull.Value : Text(s).TrimEnd(' ').Length, true);
            connection.CreateFunction("tsql_left", (object s, object n) => IsNull(s) || IsNull(n) ? (object)DBNull.Value : Left(Text(s), Convert.ToInt32(n)), true);
            connection.CreateFunction("tsql_right", (object s, object n) => IsNull(s) || IsNull(n) ? (object)DBNull.Value : Right(Text(s), Convert.ToInt32(n)), true);
            connection.CreateFunction("tsql_substring", (object s, object start, object length) => IsNull(s) || IsNull(start) || IsNull(length) ? (object)DBNull.Value : Substring(Text(s), Convert.ToInt32(start), Convert.ToInt32(length)), true);
            connection.CreateFunction("charindex", (Func<object[], object>)(args => CharIndex(args)), true);
            connection.CreateFunction("year", (object d) => DatePart("year", d), true);
            connection.CreateFunction("month", (object d) => DatePart("month", d), true);
            connection.CreateFunction("day", (object d) => DatePart("day", d), true);
            connection.CreateFunction("datepart", (string part, object d) => DatePart(part, d), true);
            connection.CreateFunction("datediff", (string part, object a, object b) => DateDiff(part, a, b), true);
            connection.CreateFunction("dateadd", (string part, object n, object d) => DateAdd(part, n, d), true);
            connection.CreateFunction("tsql_round", (object x, object n, object f) => Round(x, n, f), true);
            connection.CreateFunction("ceiling", (object x) => IsNull(x) ? (object)DBNull.Value : Math.Ceiling(Convert.ToDouble(x, Invariant)), true);
            connection.CreateFunction("floor", (object x) => IsNull(x) ? (object)DBNull.Value : Math.Floor(Convert.ToDouble(x, Invariant)), true);
        }

        private static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        private static string Text(object value)
        {
            return value as string ?? Convert.ToString(value, Invariant);
        }

        /// <summary>Reads a stored or literal date; throws FormatException when it is none.</summary>
        public static DateTime ParseDate(string text)
        {
            DateTime result;
            if (TryParseDate(text, out result))
            {
                return result;
            }
            throw new FormatException("Not a date: " + text);
        }

        private static bool TryParseDate(string text, out DateTime result)
        {
            // Blanks beside a separator are allowed, as in '2000-3 -5 ' built from char(2) parts.
            string trimmed = DateBlanks.Replace(text.Trim(), "$1");
            // Only these patterns parse, so text with a month name, such as style 0's 'Jan  5 2000
            // 12:00AM', is not a date here, though SQL Server reads it.
            return DateTime.TryParseExact(trimmed, DateFormats, Invariant, DateTimeStyles.None, out result);
        }

        private static DateTime? ToDate(object value)
        {
            if (IsNull(value))
            {
                return null;
            }
            if (value is string)
            {
                DateTime parsed;
                return TryParseDate((string)value, out parsed) ? parsed : (DateTime?)null;
            }
            // A number is a count of days from 1900-01-01, as SQL Server converts it.
            return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(value, Invariant));
        }

        private static int CompareDates(string a, string b)
        {
            DateTime x, y;
            if (TryParseDate(a, out x) && TryParseDate(b, out y))
            {
                return x.CompareTo(y);
            }
            return string.CompareOrdinal(a, b);
        }

        private static string Left(string s, int n)
        {
            // A negative length gives an empty string here, in Right and Substring too, where SQL
            // Server raises an invalid length error.
            return n <= 0 ? "" : s.Substring(0, Math.Min(n, s.Length));
        }

        private static string Right(string s, int n)
        {
            return n <= 0 ? "" : s.Substring(s.Length - Math.Min(n, s.Length));
        }

        /// <summary>T-SQL substring: characters before position 1 count against the length.</summary>
        private static string Substring(string s, int start, int length)
        {
            int end = start + length;
            int from = Math.Max(start, 1);
            if (end <= from || from > s.Length)
            {
                return "";
            }
            return s.Substring(from - 1, Math.Min(end, s.Length + 1) - from);
        }

        private static object CharIndex(object[] args)
        {
            if (IsNull(args[0]) || IsNull(args[1]))
            {
                return DBNull.Value;
            }
            string find = Text(args[0]);
            string s = Text(args[1]);
            int start = args.Length > 2 && !IsNull(args[2]) ? Math.Max(Convert.ToInt32(args[2]), 1) : 1;
            if (start > s.Length)
            {
                return 0;
            }
            // An empty search string makes IndexOf return the start index, so this gives the start
            // position where SQL Server gives 0.
            return s.IndexOf(find, start - 1, StringComparison.OrdinalIgnoreCase) + 1;
        }

        private static object Round(object x, object n, object f)
        {
            if (IsNull(x) || IsNull(n))
            {
                return DBNull.Value;
            }
            decimal value = Convert.ToDecimal(x, Invariant);
            int digits = Convert.ToInt32(n);
            decimal scale = (decimal)Math.Pow(10, digits);
            if (!IsNull(f) && Convert.ToInt32(f) != 0)
            {
                return (double)(Math.Truncate(value * scale) / scale);
            }
            // The result is a double here, as are those of ceiling and floor, where SQL Server
            // keeps the argument's type, so a decimal loses its scale.
            return (double)(Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale);
        }

        private static string Part(string part)
        {
            switch (part.Trim().Trim('\'').ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
                default: throw new ArgumentException("Unknown datepart: " + part);
            }
        }

        private static object DatePart(string part, object value)
        {
            DateTime? date = ToDate(value);
            if (date == null)
            {
                return DBNull.Value;
            }
            DateTime d = date.Value;
            switch (Part(part))
            {
                case "year": return d.Year;
                case "quarter": return (d.Month - 1) / 3 + 1;
                case "month": return d.Month;
                case "dayofyear": return d.DayOfYear;
                case "day": return d.Day;
                // Weeks and weekdays always begin on Sunday, SQL Server's default; SET DATEFIRST,
                // which shifts both there, has no effect here.
                case "week": return (d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1;
                case "weekday": return (int)d.DayOfWeek + 1;
                case "hour": return d.Hour;
                case "minute": return d.Minute;
                case "second": return d.Second;
                default: return d.Millisecond;
            }
        }

        /// <summary>T-SQL datediff: the number of boundaries of the part crossed from a to b.</summary>
        private static object DateDiff(string part, object a, object b)
        {
            DateTime? from = ToDate(a), to = ToDate(b);
            if (from == null || to == null)
            {
                return DBNull.Value;
            }
            DateTime x = from.Value, y = to.Value;
            switch (Part(part))
            {
                case "year": return (long)(y.Year - x.Year);
                case "quarter": return (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3);
                case "month": return (long)((y.Year - x.Year) * 12 + y.Month - x.Month);
                case "week": return (long)((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)((Truncate(y, TimeSpan.TicksPerHour) - Truncate(x, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour);
                case "minute": return (long)((Truncate(y, TimeSpan.TicksPerMinute) - Truncate(x, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute);
                case "second": return (long)((Truncate(y, TimeSpan.TicksPerSecond) - Truncate(x, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond);
                case "millisecond": return (long)((Truncate(y, TimeSpan.TicksPerMillisecond) - Truncate(x, TimeSpan.TicksPerMillisecond)) / TimeSpan.TicksPerMillisecond);
                default: return (long)(y.Date - x.Date).TotalDays;
            }
        }

        private static long Truncate(DateTime d, long unit)
        {
            return d.Ticks - d.Ticks % unit;
        }

        private static object DateAdd(string part, object n, object value)
        {
            DateTime? date = ToDate(value);
            if (date == null || IsNull(n))
            {
                return DBNull.Value;
            }
            DateTime d = date.Value;
            int count = Convert.ToInt32(Math.Truncate(Convert.ToDouble(n, Invariant)));
            switch (Part(part))
            {
                case "year": d = d.AddYears(count); break;
                case "quarter": d = d.AddMonths(count * 3); break;
                case "month": d = d.AddMonths(count); break;
                case "week": d = d.AddDays(count * 7); break;
                case "hour": d = d.AddHours(count); break;
                case "minute": d = d.AddMinutes(count); break;
                case "second": d = d.AddSeconds(count); break;
                case "millisecond": d = d.AddMilliseconds(count); break;
                default: d = d.AddDays(count); break;
            }
            return d.ToString(TSqlCommand.DateTimeFormat, Invariant);
        }

        /// <summary>
        /// CONVERT(type, value[, style]) and CAST(value AS type) as SQL Server does them for the
        /// types XManager uses: dates to text by style, text to dates, numbers by precision and
        /// scale, text cut or padded to its length.
        /// </summary>
        private static object ConvertTo(string type, object value, object style)
        {
            if (IsNull(value))
            {
                return DBNull.Value;
            }
            string t = type.Replace(" ", "").ToLowerInvariant();
            int length = -1, scale = -1;
            int open = t.IndexOf('(');
            if (open >= 0)
            {
                string[] sizes = t.Substring(open + 1).TrimEnd(')').Split(',');
                if (sizes[0] != "max")
                {
                    length = int.Parse(sizes[0], Invariant);
                }
                if (sizes.Length > 1)
                {
                    scale = int.Parse(sizes[1], Invariant);
                }
                t = t.Substring(0, open);
            }
            int styleNumber = IsNull(style) ? 0 : Convert.ToInt32(style, Invariant);
            switch (t)
            {
                case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext":
                    string s = ToText(value, styleNumber);
                    if (length < 0 && (t == "varchar" || t == "nvarchar" || t == "char" || t == "nchar"))
                    {
                        length = open >= 0 ? length : 30;
                    }
                    if (length >= 0 && s.Length > length)
                    {
                        // An int whose text is too long for the varchar length is cut here, where
                        // SQL Server gives '*' instead.
                        s = s.Substring(0, length);
                    }
                    if ((t == "char" || t == "nchar") && length > s.Length)
                    {
                        s = s.PadRight(length);
                    }
                    return s;
                case "datetime": case "smalldatetime": case "datetime2":
                    // The style is not used for parsing, so CONVERT(datetime, '05/03/2000', 103)
                    // reads May 3 here, where SQL Server reads 5 March.
                    DateTime? d = ToDate(value);
                    if (d == null)
                    {
                        throw new FormatException("Conversion failed when converting date and/or time from character string: " + value);
                    }
                    return d.Value.ToString(TSqlCommand.DateTimeFormat, Invariant);
                case "date":
                    DateTime? day = ToDate(value);
                    if (day == null)
                    {
                        throw new FormatException("Conversion failed when converting date from character string: " + value);
                    }
                    return day.Value.ToString("yyyy-MM-dd", Invariant);
                case "int": case "bigint": case "smallint": case "tinyint":
                    if (value is string)
                    {
                        return long.Parse(((string)value).Trim(), NumberStyles.Integer, Invariant);
                    }
                    return (long)Math.Truncate(Convert.ToDouble(value, Invariant));
                case "bit":
                    if (value is string)
                    {
                        string b = ((string)value).Trim();
                        // Text other than '0' or 'false' gives 1, even '00' or 'abc', where SQL
                        // Server gives 0 for '00' and fails on 'abc'.
                        return b.Equals("true", StringComparison.OrdinalIgnoreCase) || (b != "0" && !b.Equals("false", StringComparison.OrdinalIgnoreCase)) ? 1L : 0L;
                    }
                    return Convert.ToDouble(value, Invariant) != 0 ? 1L : 0L;
                case "decimal": case "numeric": case "money":
                    decimal number = value is string ? decimal.Parse(((string)value).Trim(), NumberStyles.Float, Invariant) : Convert.ToDecimal(value, Invariant);
                    int digits = scale >= 0 ? scale : (t == "money" ? 4 : 0);
                    // The precision in length is not checked, so a value SQL Server rejects with
                    // an overflow passes, and the double result loses trailing zeros: 1.50 becomes
                    // 1.5.
                    return (double)Math.Round(number, digits, MidpointRounding.AwayFromZero);
                case "float": case "real":
                    return value is string ? double.Parse(((string)value).Trim(), NumberStyles.Float, Invariant) : Convert.ToDouble(value, Invariant);
                default:
                    return value;
            }
        }

        private static readonly string[] Months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        private static string ToText(object value, int style)
        {
            string text = value as string;
            if (text == null)
            {
                if (value is double)
                {
                    return ((double)value).ToString("0.##########", Invariant);
                }
                return Convert.ToString(value, Invariant);
            }
            // Only a datetime value (stored as text in one form) takes a style; text stays as it is.
            DateTime d;
            // A date value held as 'yyyy-MM-dd' fails this shape and keeps its text, where SQL
            // Server formats date values by style too.
            if (!StoredDateTime.IsMatch(text) || !TryParseDate(text, out d))
            {
                return text;
            }
            string mon = Months[d.Month - 1];
            string ampm = d.ToString("h:mm", Invariant) + (d.Hour < 12 ? "AM" : "PM");
            switch (style)
            {
                case 0: case 100: return mon + " " + d.Day.ToString(Invariant).PadLeft(2) + " " + d.Year + " " + ampm.PadLeft(7);
                case 101: return d.ToString("MM/dd/yyyy", Invariant);
                case 102: return d.ToString("yyyy.MM.dd", Invariant);
                case 103: return d.ToString("dd/MM/yyyy", Invariant);
                case 104: return d.ToString("dd.MM.yyyy", Invariant);
                case 105: return d.ToString("dd-MM-yyyy", Invariant);
                case 106: return d.ToString("dd ", Invariant) + mon + d.ToString(" yyyy", Invariant);
                case 107: return mon + d.ToString(" dd, yyyy", Invariant);
                case 108: return d.ToString("HH:mm:ss", Invariant);
                case 109: return mon + " " + d.Day.ToString(Invariant).PadLeft(2) + " " + d.Year + " " + d.ToString("h:mm:ss:fff", Invariant).PadLeft(12) + (d.Hour < 12 ? "AM" : "PM");
                case 110: return d.ToString("MM-dd-yyyy", Invariant);
                case 111: return d.ToString("yyyy/MM/dd", Invariant);
                case 112: return d.ToString("yyyyMMdd", Invariant);
                case 113: return d.ToString("dd ", Invariant) + mon + d.ToString(" yyyy HH:mm:ss:fff", Invariant);
                case 114: return d.ToString("HH:mm:ss:fff", Invariant);
                case 120: return d.ToString("yyyy-MM-dd HH:mm:ss", Invariant);
                case 121: return d.ToString("yyyy-MM-dd HH:mm:ss.fff", Invariant);
                case 23: return d.ToString("yyyy-MM-dd", Invariant);
                case 126: return d.ToString(d.Millisecond == 0 ? "yyyy-MM-ddTHH:mm:ss" : "yyyy-MM-ddTHH:mm:ss.fff", Invariant);
                // Styles not listed, such as 1 to 14 or 127, give the stored text unchanged, where
                // SQL Server formats them.
                default: return text;
            }
        }
    }
}
