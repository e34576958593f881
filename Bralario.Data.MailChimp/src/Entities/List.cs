/*
 * Models one page of list members together with the list's total_items, which drives paging.
 */
using System.Collections.Generic;

namespace Bralario.Data.MailChimp.Entities
{
    public class List
    {
        /// <summary>
        /// The constructor starts members as an empty list.
        /// </summary>
        public List()
        {
            members = new List<Member>();
        }
        public string list_id { get; set; }
        public int total_items { get; set; }
        public List<Member> members { get; set; }
    }
}
