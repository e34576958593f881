namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// Fixed counters of the legacy (version 4) database that the migration treats specially.
    /// Legacy system rows take the first counters: 1000000000 is the office project and the
    /// adjustment staff member; the standard tax rules are 10000000 (GST) and 10000200 (GST free),
    /// which the migration never copies (it onboards the country's own rules instead), and UK
    /// accounts have their own standard rules next to them.
    /// </summary>
    public static class Constants
    {
        public const long OFFICE_PROJECT_LEGACY_ID = 1000000000;
        public const long ADJUSTMENT_STAFF_MEMBER = 1000000000;

        public const long GST_TAXRULE = 10000000;
        public const long FREE_TAXRULE = 10000200;

        public const long GST_TAXRULE_UK = 10000100;
        public const long ZERO_RATE_TAXRULE_UK = 10000300;
        public const long EXEMPT_TAXRULE_UK = 10000400;
        public const long HMRCEXPENSE_TAXRULE_UK = 10000500;
    }
}
