/*
 * Turns a customer from a search result into a row with name and address, copied as they are, and
 * keeps the customer object.
 */
using App.Classes.DTOs;
using App.Classes.Kit;

namespace App.Classes.Cells
{
    public class SearchCustomerCellViewModel : BaseViewModel
    {
        public SearchCustomerCellViewModel(Customer customer)
        {
            Name = customer.name;
            Address = customer.address;
            Customer = customer;
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public Customer Customer { get; set; }
    }
}
