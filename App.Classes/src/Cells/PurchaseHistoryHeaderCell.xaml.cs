/*
 * Header cell whose look and bindings come entirely from its XAML.
 */
using Xamarin.Forms;

namespace App.Classes.Cells
{
    public partial class PurchaseHistoryHeaderCell : ViewCell
    {
        public PurchaseHistoryHeaderCell()
        {
            InitializeComponent();
        }
    }
}
