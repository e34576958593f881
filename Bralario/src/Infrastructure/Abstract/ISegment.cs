/*
 * Paging by a string NextId and a HasNext flag instead of page numbers; ISegmentedList adds the
 * items.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Abstract
{
    public interface ISegment
    {
        string NextId { get; }
        bool HasNext { get; }
    }

    public interface ISegmentedList<T> : ISegment
    {
        IList<T> Items { get; }
    }
}
