/*
 * Code-behind for a master-detail page whose whole layout comes from its XAML.
 */
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class MainGlobalCusPage : MasterDetailPage
    {
        public MainGlobalCusPage()
        {
            InitializeComponent();
        }
    }
}
