/*
 * Plain record of a job error: a string id, the job and slug, the error text, and the time.
 */
using System;

namespace Bralario.Models
{
    public class JobException
    {
        public JobException()
        {
        }

        public String Id { get; set; }
        public String Job { get; set; }
        public String Slug { get; set; }
        public String Text { get; set; }
        public DateTime ErrorDateTime { get; set; }
    }
}
