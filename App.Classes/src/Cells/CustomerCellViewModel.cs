/*
 * Copies a customer's name, phone and address into display strings for a customer row and keeps
 * the source object in Info.
 */
using App.Classes.DTOs;
using App.Classes.Kit;
using App.Classes.Model;

namespace App.Classes.Cells
{
    public class CustomerCellViewModel:BaseViewModel
    {
        public CustomerCellViewModel(CustomerInfo info)
        {

            Name = info.name;
			// A null phone or address becomes an empty string; Weight is left unset here.
			PhoneNumber = info.phoneNumber??"";
            Address = info.address??"";
            Info = info;
		}

        public string Weight { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set;}
        public string Address { get; set; }
        public CustomerInfo Info { get; set; }
    }
}
