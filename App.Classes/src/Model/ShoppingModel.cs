/*
 * Simple pair of a name and a store number kept as a string, both set by the constructor.
 */
namespace App.Classes.Model
{
    public class ShoppingModel
    {
        public string Name { get; set; }

        public string NumberOfStore { get; set; }

        public ShoppingModel(string name, string numberStore)
        {
            Name = name;
            NumberOfStore = numberStore;
        }
    }
}
