    /*
     * Holds per-staff calendar rows that give a decimal value for each weekday from a start value,
     * with readonly and current flags that default to false, and a list type that groups a staff
     * member's rows around a current one.
     */
    using System;
    using System.Collections.Generic;

    namespace Bralario.Models.Api.v3
    {
        public class CalendarJson
        {
            public long StaffId { get; set; }

            public int Start { get; set; }

            public decimal Monday { get; set; }

            public decimal Tuesday { get; set; }

            public decimal Wednesday { get; set; }

            public decimal Thursday { get; set; }

            public decimal Friday { get; set; }

            public decimal Saturday { get; set; }

            public decimal Sunday { get; set; }

            public bool IsReadonly { get; set; } = false;

            public bool IsCurrent { get; set; } = false;
        }

        public class CalendarJsonList
        {
            public long StaffId;

            /// <summary>
            /// The constructor creates both the list and Current, so neither is null on a new
            /// instance.
            /// </summary>
            public CalendarJsonList()
            {
                CalendarList = new List<CalendarJson>();
                Current = new CalendarJson();
            }

            public List<CalendarJson> CalendarList { get; set; }

            public CalendarJson Current { get; set; }

            public bool IsReadonly { get; set; } = false;
            public DateTime Start { get; set; }
        }



    }
