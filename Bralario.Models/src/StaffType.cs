/*
 * A staff type with an integer Id, a name and an active flag.
 */
using System;

namespace Bralario.Models
{
    public class StaffType
    { 
        public Int32 Id { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

    }
}
