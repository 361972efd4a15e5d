/*
 * Holds one row of times card data as raw strings, and three getters turn those strings into
 * display text. EndDate shows "无限制" for the years 9999 and 9998, and AllTimes and ResidualTimes
 * show it for counts above 99999. Each getter parses its string on every read, so the value must
 * be set to parsable text before it is read.
 */
using System;
using XManager.Common;
using XManager.Model;
using XManager.DAL; 
namespace XManager.Logic
{
    public class LoadAllTimesCard
    {
        private string _CardType;
        private string _CardTypeName;
        private string _UnitTypeName;
        private string _EndDate;
        private string _AllTimes;
        private string _ResidualTimes;

        public string CardType
        {
            get { return _CardType; }
            set { _CardType = value; }
        }

        public string CardTypeName
        {
            get { return _CardTypeName; }
            set { _CardTypeName = value; }
        }

        public string UnitTypeName
        {
            get { return _UnitTypeName; }
            set { _UnitTypeName = value; }
        }

        public string EndDate
        {
            get
            {
                // Convert.ToDateTime gives DateTime.MinValue for a null field, which displays as
                // "0001-01-01". It throws FormatException for text that is not a date.
                DateTime dt = Convert.ToDateTime(_EndDate);
                // Only these two years count as having no end date. A value in year 9999 returns
                // "无限制", and any other year is formatted as yyyy-MM-dd.
                if (dt.Year == 9999 || dt.Year == 9998)
                {
                    return "无限制";
                }
                else
                {
                    return dt.ToString("yyyy-MM-dd");
                }
            }
            set { _EndDate = value; }
        }

        public string AllTimes
        {
            get
            {
                // long.Parse throws on null, empty or non-numeric text. For example, "100000"
                // returns "无限制", while "99999" comes back exactly as it was stored.
                if (long.Parse(_AllTimes) > 99999)
                {
                    return "无限制";
                }
                else
                {
                    return _AllTimes;
                }
            }
            set { _AllTimes = value; }
        }

        public string ResidualTimes
        {
            get
            {
                // Uses the same threshold as AllTimes. For example, a stored "250" is returned
                // unchanged, and "100000" shows as unlimited.
                if (long.Parse(_ResidualTimes) > 99999)
                {
                    return "无限制";
                }
                else
                {
                    return _ResidualTimes;
                }
            }
            set { _ResidualTimes = value; }
        }
    }
}
