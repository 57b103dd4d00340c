/*
 * Settings screen that wires three switches to Toggled handlers and makes Btn4, Btn5 and Btn6 each
 * push a new EmptyPage when tapped. The version label joins a themed title and Global's app
 * version.
 */
using System;
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, because the switches and buttons
            // come from the XAML.
            SetupClickHandlers();
            // The text is the title followed by one space and the version, for example "Version
            // 1.2" if the title were "Version".
            AppVersion.Text = ThemeManager.setting_title_4 + " " + Global.Instance.AppVersion;
        }

        void SetupClickHandlers()
        {
            // Toggled fires on every change of the switch state, including changes made in code.
            Switch1.Toggled += Switcher_Toggled1; // checkbox toggled event
            Switch2.Toggled += Switcher_Toggled2;
            Switch3.Toggled += Switcher_Toggled3;
            Btn4.GestureRecognizers.Add(new TapGestureRecognizer{
                Command = new Command(() => openDetailPage()) 
            });
            Btn5.GestureRecognizers.Add(new TapGestureRecognizer{
                Command = new Command(() => openDetailPage()) 
            });
            Btn6.GestureRecognizers.Add(new TapGestureRecognizer{
                Command = new Command(() => openDetailPage()) 
            });
        }
      
        void Switcher_Toggled1(object sender, EventArgs e)
        {
        }
       
        void Switcher_Toggled2(object sender, EventArgs e)
        {
        }
        void Switcher_Toggled3(object sender, EventArgs e)
        {
        }

        void openDetailPage()
        {
            var page = new EmptyPage();
            Navigation.PushAsync(page);
        }

    }
}
