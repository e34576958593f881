namespace Bralario.Connect.DTOs
{
    /// <summary>
    /// A telephone number as the accounts package keeps it: one text of at most 30 characters.
    /// </summary>
    public class PhoneNumber
    {
        public const int MaxLength = 30;

        public PhoneNumber(string number)
        {
            Number = (number ?? "").Trim();
        }

        public string Number { get; private set; }

        /// <summary>
        /// The number cut to the package's field length.
        /// </summary>
        public override string ToString()
        {
            return Number.Length > MaxLength ? Number.Substring(0, MaxLength) : Number;
        }
    }
}
