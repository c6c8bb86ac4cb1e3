/*
 * Plain record of an item: string Id, Text and Description.
 */
namespace QualaRex.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
