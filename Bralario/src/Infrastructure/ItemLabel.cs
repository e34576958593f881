/*
 * Pairs an integer Id with a display Label.
 */
namespace Bralario.Infrastructure
{
    public class ItemLabel
    {
        public int Id { get; set; }
        public string Label { get; set; }
    }
}
