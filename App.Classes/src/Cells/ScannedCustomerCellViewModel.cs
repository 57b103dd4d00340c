/*
 * Turns a customer record into a row showing name, phone and address, with a null phone or address
 * shown as empty, and keeps the record in Model.
 */
using App.Classes.Kit;
using App.Classes.Model;

namespace App.Classes.Cells
{
    public class ScannedCustomerCellViewModel : BaseViewModel
    {
        public ScannedCustomerCellViewModel(CustomerInfo model)
        {
            Name = model.name;
            PhoneNumber = model.phoneNumber ?? "";
            Address = model.address ?? "";

            Model = model;
        }

        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }

        public CustomerInfo Model { get; set; }
    }
}
