/*
 * One segment of results plus the cursor for the next; a blank or null cursor means no more
 * segments.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    public class SegmentedList<T> : ISegmentedList<T>
    {
        public SegmentedList()
        {
        }


        public SegmentedList(IEnumerable<T> collection, string nextId)
        {
            // Materializes the sequence once, so a lazy source is enumerated here.
            Items = collection.ToList();
            NextId = nextId;
        }


        public IList<T> Items { get; set; }
        public string NextId { get; set; }
        public bool HasNext { get { return !string.IsNullOrWhiteSpace(NextId); } }
    }
}
