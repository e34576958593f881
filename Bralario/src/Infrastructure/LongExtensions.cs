/*
 * Formats long values for display. It shows byte counts in KB or MB, and shortens large numbers to
 * "k"/"m" strings using the same bands as the int version.
 */
namespace Bralario.Infrastructure {

    public static class LongExtensions {

        public static string ToFileSize(this long value) {

            // Up to 1024 KB (1048576 bytes) is shown in KB, so 1536 gives "1.50 KB" and 512 gives
            // "0.50 KB". Larger values are shown in MB, so 3145728 gives "3.00 MB".
            if (value / 1024f <= 1024f) {
                return ((float)value / 1024f).ToString("0.00 KB");
            }
            else {
                return ((((float)value) / 1024f) / 1024f).ToString("0.00 MB");
            }
        }

        //Format int for display purposes.
        public static string ToShortFormat(this long value) {

            string ret = "";

            // 12345 gives "12k" because of integer division. Values below 0 or above 999999999
            // return "".
            if (value >= 0 && value <= 999)
                ret = string.Format("{0}", value);
            else if (value >= 1000 && value <= 9999)
                ret = string.Format("{0}k", System.Math.Round(value / 1000f, 1));
            else if (value >= 10000 && value <= 999999)
                ret = string.Format("{0}k", System.Math.Round((float)(value / 1000), 0));
            else if (value >= 1000000 && value <= 99999999)
                ret = string.Format("{0}m", System.Math.Round(value / 1000000f, 1));
            else if (value >= 100000000 && value <= 999999999)
                ret = string.Format("{0}m", System.Math.Round(value / 1000000f, 0));

            return ret;
        }

    }
}
