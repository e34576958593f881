/*
 * Maps the items of a segment to another type while keeping its next-segment cursor.
 */
using System;
using System.Linq;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    public static class SegmentedListExtensions
    {
        public static ISegmentedList<TResult> ToSegmentedList<T, TResult>(this ISegmentedList<T> source, Func<T, TResult> onMapping)
        {
            // Lazy here; the SegmentedList constructor runs onMapping once per item.
            var results = source.Items.Select(r => onMapping(r));

            return new SegmentedList<TResult>(results, source.NextId);
        }
    }
}
