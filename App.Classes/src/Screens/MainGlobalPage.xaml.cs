/*
 * Master-detail shell page whose only code loads its XAML-defined layout.
 */
using App.Classes.Managers;
using App.Classes.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Classes.Screens
{
    public partial class MainGlobalPage : MasterDetailPage
    {

        public MainGlobalPage()
        {
            InitializeComponent();
        }
    }
}
