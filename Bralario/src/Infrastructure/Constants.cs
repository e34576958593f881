namespace Bralario.Infrastructure
{
    public static class Constants
    {
        /// <summary>
        /// The FilterType of each FilterOption subclass; FilterOption.GetFilterOptionType maps the
        /// same numbers back to the classes.
        /// </summary>
        public static class FilterTypes
        {
            public const int MultiSelect = 1;
            public const int TreeSelect = 2;
            public const int Date = 3;
            public const int Text = 4;
            public const int SingleSelect = 5;
            public const int Boolean = 6;
            public const int Value = 7;
            public const int CustomField = 8;
        }

        /// <summary>
        /// Filter entity types of single lists; WellKnownConstants.FilterEntityNames names each.
        /// </summary>
        public static class FilterOptionNames
        {
            public static class Overtime
            {
                public const int Active = 52;
            }
        }

        /// <summary>
        /// Names of SecurityMatrix permissions, as report tables and columns take them for their
        /// security.
        /// </summary>
        public static class SecurityNames
        {
            public const string ContactRead = "ContactRead";
            public const string ProjectRead = "ProjectRead";
            public const string StaffRead = "StaffRead";
        }

        /// <summary>
        /// Stage statuses; the first four are the active ones.
        /// </summary>
        public enum BillStatus
        {
            LEAD = 1,
            QUOTE = 2,
            ESTIMATE = 3,
            ADDITIONAL = 4
        }
    }
}
