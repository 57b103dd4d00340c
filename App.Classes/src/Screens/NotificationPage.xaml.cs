/*
 * Lists notification categories as five tappable containers, and each one pushes a new EmptyPage
 * onto the navigation stack.
 */
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the containers are created from the
            // XAML and are null before it runs.
            handleEventClick();
        }
        void handleEventClick()
        {
            // Each container gets its own recognizer, but all five share the same action, so which
            // one was tapped is not passed on.
            CallGasContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { openDetailPage(); })
            });
            TheOrderContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { openDetailPage(); })
            });
            PromotionsContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { openDetailPage(); })
            });
            WatchGasContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { openDetailPage(); })
            });
            ConferenceContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { openDetailPage(); })
            });
        }
        
        void openDetailPage()
        {
            var page = new EmptyPage();
            // PushAsync is not awaited, so a second quick tap can push a second page.
            Navigation.PushAsync(page);
        }

        
    }
}
