using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// An image shown in a project's or staff member's image carousel: the stored blob and its
    /// caption.
    /// </summary>
    public class CarouselImage
    {
        public string BlobContainerName { get; set; }
        public string Caption { get; set; }
        public long? ContactId { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public long? ProjectId { get; set; }
        public long? StaffId { get; set; }
        public string UniqueName { get; set; }
    }
}
