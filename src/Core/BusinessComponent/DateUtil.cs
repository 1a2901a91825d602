using System;
using System.Globalization;

namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent
{
    /// <summary>
    /// DDS reads year, month, day; DSS and DD_MM_YYYY read day, month, year. The separator given
    /// with the format stands between the parts.
    /// </summary>
    public enum DateFormat
    {
        DD_MM_YYYY,
        DSS,
        DDS
    }

    /// <summary>
    /// Dates are stored as SAP dates: yyyyMMdd, as an int or as 8-character text; timestamps as
    /// 14-character yyyyMMddHHmmss text.
    /// </summary>
    public static class DateUtil
    {
        public static int DateTimeToSAPDate(DateTime date)
        {
            return Convert.ToInt32(DatetimeToDateStrDB8(date));
        }

        public static DateTime SAPDateToDateTime(int date)
        {
            return DateTime.ParseExact(date.ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static DateTime StringDateToDateTime(string separator, DateFormat format, string date)
        {
            string pattern = format == DateFormat.DDS
                ? "yyyy'" + separator + "'MM'" + separator + "'dd"
                : "dd'" + separator + "'MM'" + separator + "'yyyy";
            return DateTime.ParseExact(date, pattern, CultureInfo.InvariantCulture);
        }

        public static string DatetimeToDateStrDB8(DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static string DatetimeToDateStrDB14(DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
