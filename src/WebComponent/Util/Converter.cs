/*
 * Thin wrappers that format a DateTime, through DateUtil, as the short day stamp and the longer
 * timestamp used in stored rows.
 */
using System;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    public static class Converter
    {
        public static string DatetimeToDateStrDB8(DateTime date)
        {
            return DateUtil.DatetimeToDateStrDB8(date);
        }

        public static string DatetimeToDateStrDB14(DateTime date)
        {
            return DateUtil.DatetimeToDateStrDB14(date);
        }
    }
}
