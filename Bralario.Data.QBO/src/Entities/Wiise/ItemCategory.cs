/*
 * Holds an item category's id and description, nested inside Item.
 */
namespace Bralario.Data.QBO.Entities.Wiise
{
    public class ItemCategory
    {
        public string CategoryId { get; set; }
        public string Description { get; set; }
    }
}
