/*
 * Carries one legacy project transmittal as plain get/set properties with no logic; the Id fields
 * hold ids of other rows, not loaded objects.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy document transmittal of a project.
    /// </summary>
    public class Transmittal : BaseLegacyModel
    {
        public DateTime? Date { get; set; }
        public long StatusId { get; set; }
        public long ProjectId { get; set; }
        public int TransmittalNumber { get; set; }
        public int SystemNumber { get; set; }
        public long ReasonId { get; set; }
        /// <summary>
        /// Unlike StatusId and ReasonId, MethodId is nullable, so a transmittal may have no method
        /// id; the Method string is stored apart from it.
        /// </summary>
        public long? MethodId { get; set; }
        public bool Active { get; set; }
        public string Note { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public DateTime? SentDate { get; set; }
        public string ExternalId { get; set; }
        public string Method { get; set; }
    }
}
