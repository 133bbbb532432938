using System;

namespace FindSystem
{
    /// <summary>
    /// Converts a DataRow value to a nullable number: a missing value (DBNull or null) gives none.
    /// </summary>
    public static class Cast
    {
        public static int? ToInt32(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            return Convert.ToInt32(value);
        }

        public static double? ToDouble(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            return Convert.ToDouble(value);
        }
    }
}
