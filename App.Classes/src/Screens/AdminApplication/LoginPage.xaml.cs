/*
 * Handles the activation button. It stops early when offline, shows the progress HUD while the
 * server checks the entered credentials, then does all follow-up UI work on the main thread. The
 * reply either fails, succeeds with a token, or carries a server error code.
 */
using System;
using App.Classes.Managers;
using Xamarin.Forms;

namespace App.Classes.Screens.AdminApplication
{
    /// <summary>
    /// Activates the staff app with a user name and password; the reply's user is stored and the
    /// main page opens.
    /// </summary>
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        async void OnActiveButtonClicked(object sender, EventArgs e)
        {
            // The offline case returns before ShowHud, so there is no HUD to hide on this path.
            if (!Global.Instance.IsConnectionAvailable())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                });
                return;
            }

            Global.Instance.ShowHud("");
            var result = await ApiManager.Instance.ActiveUser(UserNameEntry.Text, PasswordEntry.Text);

            // The rest runs after an await, so the HUD and alerts are marshalled back to the UI
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Global.Instance.HideHud();
                // A null result means no usable reply came back, which is shown as not found.
                if (result == null)
                {
                    Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Not_Found, "OK");
                }
                else if (result.responseCode == 200 && !string.IsNullOrEmpty(result.userActivate?.activeToken))
                {
                    // Storing the user must come before ShowMainPage and the token update, since a
                    // later start reads the stored token to skip this page.
                    StorageManager.Instance.SaveActivedUser(result.userActivate);
                    // Not awaited, so a slow or failing token upload never delays opening the main
                    // page.
                    _ = ApiManager.Instance.UpdateFirebaseToken();
                    App.CurrentApp.ShowMainPage();
                }
                else
                {
                    // For example, a reply with code 500 and message "Busy" is shown as "500 -
                    // Busy". A 200 reply with no token also lands here.
                    string error = string.Format("{0} - {1}", result.responseCode, result.responseMsg);
                    Global.Instance.AlertService.DisplayAlert(null, error, "OK");
                }
            });
        }
    }
}
