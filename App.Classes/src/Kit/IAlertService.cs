using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Classes.Kit
{
    /// <summary>
    /// Platform dialogs; each task completes when the user presses a button.
    /// </summary>
    public interface IAlertService
    {
        BCFont TitleFont { get; set; }
        BCFont MessageFont { get; set; }
        Color ButtonTextColor { get; set; }

        Task DisplayAlert(string title, string message, string option = "Ok");
        Task<bool> DisplayYesNoAlert(string title, string message, string positive = "Yes", string negative = "No", bool destructivePositive = false);
        Task<string> DisplayTextInputAlert(string title, string message);
    }
}
