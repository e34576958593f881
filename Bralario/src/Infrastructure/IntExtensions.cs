/*
 * Extension helpers on integers and longs for display and identifiers. They turn a 1-based number
 * into spreadsheet column letters, zero-pad a number, shorten a number to "k"/"m" form, and check
 * whether a total splits evenly into units. They also pack an address number and a contact id into
 * one long and unpack it again. Each method stands alone and none share state.
 */
namespace Bralario.Infrastructure {
    public static class IntExtensions {

        /// <summary>
        /// Converts a 1-based index to one or two letters. For example, 28 becomes 27, DivRem gives
        /// quotient 1 and remainder 1, so the result is "A" then "B", giving "AB". 26 becomes 25,
        /// quotient 0 and remainder 25, giving "Z". Quotients up to 26, that is inputs up to 702
        /// ("ZZ"), index within the letter table.
        /// </summary>
        public static string ExcelColumn(this int value) {

            if (value <= 0) {
                return "";
            }

            value--;//Adjust for 0 base
            string charPosition = "";
            string[] NumericToCharConversions = new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

            int remainder = 0;
            int modulusValue = 26;
            int returnValue = System.Math.DivRem(value, modulusValue, out remainder);

            int position = (int)System.Math.Floor(value / (decimal)modulusValue);
            if (position > 0) {
                charPosition = NumericToCharConversions[position - 1];
            }
            if (remainder >= 0) {
                charPosition += NumericToCharConversions[remainder];
            }

            return charPosition;

        }

        /// <summary>
        /// Returns "" when value exceeds maxNumber. Otherwise, with padding, it left-pads with
        /// zeros to the digit count of maxNumber, so Display(7, 100, true) gives "007".
        /// </summary>
        public static string Display(this int value, int maxNumber, bool padding) {

            if (value > maxNumber) {
                return "";
            }

            var output = value.ToString();

            if (value > maxNumber) {
                output = "0";
            }

            if (!padding) {
                return output;
            }
            // Prepends "0" until output is as long as maxNumber's text.
            for (var length = maxNumber.ToString().Length; output.Length < length; output = "0" + output) { }
            return output;

        }

        /// <summary>
        /// Splits total into value units rounded to 2 decimals, then multiplies back. If the
        /// rebuilt total differs, it returns 1. For example, total 10 and value 3 give 3.33 × 3 =
        /// 9.99, so the result is 1. Total 9 and value 3 rebuild exactly, so the result is 3. A
        /// zero value or total returns value before any division.
        /// </summary>
        public static int ExactUnitRoundingOrOne(this int value, decimal total, int decimalPlaces = 2) {

            if (value == 0 || total == 0) {
                return value;
            }
            decimal rebuiltTotal = System.Math.Round(System.Math.Round(total / value, 2) * value, 2);

            if (total != rebuiltTotal) {
                return 1;
            }
            return value;
        }

        //Format int for display purposes.
        public static string ToShortFormat(this int value) {

            string ret = "";

            // Example results: 1234 gives "1.2k". 12345 gives "12k", because the integer division
            // drops the remainder before rounding. 2500000 gives "2.5m". Negatives and values
            // above 999999999 return "".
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

        //Extracts the Contact ID from the compound Adress ID - e.g. 55010159 returns 10159
        public static long ExtractContactIdFromAddressId(this long value) {

            //Get Contact Id.
            return value % 100000;
        }

        //Extracts the Address No from the compound Adress ID - e.g. 55010159 returns 550
        public static int ExtractAddressNoFromAddressId(this long value) {

            // The address number sits in the digits above the lowest five. The contact id must
            // stay below 100000 to round-trip through these methods.
            return (int)(value / 100000);
        }

        //Returns the compund Address Id - e.g. 55010159
        public static long CreateCompoundAddressID(this long ContactId, int AddressNumber) {

            return AddressNumber * 100000 + ContactId;
        }

        public static string Number2Alphabet(this int number) {
            // 1 maps to 'A' and 26 to 'Z'. There is no range check, so other inputs give other
            // characters.
            return ((char)('A' + (number - 1))).ToString();
        }

        public static bool IsBetween(this int number,int min,int max) {
            // Both bounds are inclusive.
            return (number >= min && number <= max);
        }


    }

}
