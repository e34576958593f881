using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A drawing in the register of a legacy project.
    /// </summary>
    public class DrawingRegister : BaseLegacyModel
    {
        public long ProjectId { get; set; }
        public long SubProjectId { get; set; }
        public string Title { get; set; }
        public string DrawingNumber { get; set; }
        public string Guid { get; set; }
    }
}
