/*
 * Turns a place result into an address row, showing the formatted address, or the name when that
 * address is null.
 */
using App.Classes.DTOs;
using App.Classes.Kit;

namespace App.Classes.Cells
{
    public class AddressCellViewModel : BaseViewModel
    {
        public AddressCellViewModel(PlaceDTO place)
        {
            Address = place?.FormattedAddress ?? place.Name;
            Place = place;
        }

        public string Address { get; set; }
        public PlaceDTO Place { get; set; }
    }
}
