/*
 * Describes one stored file attached to a communication, linked by CommunicationId and carrying
 * its name, location, container and project.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class CommunicationFile
    {
        public string Id { get; set; }

        public string FileName { get; set; }

        public string CommunicationId { get; set; }

        public string Location { get; set; }
        
        public string FileUniqueId { get; set; }

        public long ProjectId { get; set; }

        public string Container { get; set; }
    }
}
