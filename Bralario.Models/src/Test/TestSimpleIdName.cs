/*
 * A plain id and name pair, the list element type in TestSimpleListA and TestSimpleListB.
 */
namespace Bralario.Models.Test {
    public class TestSimpleIdName {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
