/*
 * Row cell whose look and bindings come entirely from its XAML.
 */
using Xamarin.Forms;

namespace App.Classes.Cells
{
    public partial class PurchaseHistoryDataCell : ViewCell
    {
        public PurchaseHistoryDataCell()
        {
            InitializeComponent();
        }
    }
}
