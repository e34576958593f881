/*
 * Holds an id and two IList properties; the constructor sets Id to 1 and both lists to empty
 * instances, so neither list starts null.
 */
using System.Collections.Generic;

namespace Bralario.Models.Test
{
    public class TestSimpleListA
    {
        public TestSimpleListA()
        {
            Id = 1;
            LongList = new List<long>();
            IdNameList = new List<TestSimpleIdName>();
        }
        public long Id { get; set; }
        public IList<long> LongList { get; set; }
        public IList<TestSimpleIdName> IdNameList { get; set; }
    }
}
