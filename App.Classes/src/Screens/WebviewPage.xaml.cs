/*
 * Builds a WebView in code and adds it to Container. It loads the given URL under the given title,
 * or a default URL and the themed menu title when either argument is null. A progress indicator is
 * shown when Navigating fires and hidden when Navigated fires.
 */
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class WebviewPage : ContentPage
    { 
		public WebviewPage()
		{
			InitializeComponent();
			Initialize(null, null);
		}

		public WebviewPage(string url = null, string title = null)
		{
			InitializeComponent();
			Initialize(url, title);
		}
		
		void Initialize(string url=null, string title=null)
		{
			
			// Only null falls back to a default; an empty title or URL is used as given.
			if (title == null)
			{
				title = ThemeManager.menu_12;
			}
			Title = title;
			
			if (url == null)
			{
				url = "http://shop.gasstore.example/";
			}
			
            var webView = new WebView()
            {
				
                Source = new UrlWebViewSource()
                {
                    Url = url
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Both events are subscribed before the view joins the layout, so the indicator
            // follows every page load, including links followed inside the page.
            webView.Navigated += webOnNavigated;
            webView.Navigating += webOnNavigating;
            Container.Children.Add(webView);
        }

        void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
	        progressIndicator.IsVisible = true;
        }

        void webOnNavigated(object sender, WebNavigatedEventArgs e)
        {
	        // Navigated is also raised when loading fails, so the indicator is hidden on failure
	        // too.
	        progressIndicator.IsVisible = false;
        }
    }
}
