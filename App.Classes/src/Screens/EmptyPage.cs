using Xamarin.Forms;

namespace App.Classes.Screens
{
    /// <summary>
    /// Blank detail page opened from the notification and settings rows.
    /// </summary>
    public class EmptyPage : ContentPage
    {
    }
}
