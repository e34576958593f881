/*
 * Matches TestSimpleListA in members but types both lists as List<T>; the constructor sets Id to 2
 * and starts both lists empty, not null.
 */
using System.Collections.Generic;

namespace Bralario.Models.Test
{
    public class TestSimpleListB
    {
        public TestSimpleListB()
        {
            Id = 2;
            LongList = new List<long>();
            IdNameList = new List<TestSimpleIdName>();
        }
        public long Id { get; set; }
        public List<long> LongList { get; set; }
        public List<TestSimpleIdName> IdNameList { get; set; }
    }
}
