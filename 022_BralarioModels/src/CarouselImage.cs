using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class CarouselImage
    {
        public string BlobContainerName { get; set; }
        public string Caption { get; set; }
        public long ContactId { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public long? ProjectId { get; set; }
        public long StaffId { get; set; }
        public string UniqueName { get; set; }
    }
}
