/*
 * Converts DateTime values to Java dates and defines the time/value pair used as chart data.
 */
using System;
using Java.Util;

namespace Interface
{
    public static class Extensions
    {
        public static Date ToJavaDate(this DateTime dt)
        {
            // Date counts years from 1900 and months from zero, so year 2000 and March are passed
            // as 100 and 2. Milliseconds are dropped.
            return new Date(dt.Year - 1900, dt.Month - 1, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
    }

    public class ChartDataModel
    {
        public DateTime XValue { get; set; }
        public double YValue { get; set; }

        public ChartDataModel(DateTime xValue, double yvalue)
        {
            XValue = xValue;
            YValue = yvalue;
        }
    }
}
