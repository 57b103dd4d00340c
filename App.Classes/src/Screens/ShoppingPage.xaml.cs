/*
 * Shows a fixed catalogue of seven gas products as cards in a two-column grid and counts how many
 * times each card's plus icon is tapped. Two fields hold the shared cart state: a running total of
 * all taps and a dictionary of taps per product name, both updated together in HandleAddToCart.
 * The first tap fades the checkout button in, and every tap rewrites its caption with the total.
 * Clicking the checkout button hands the per-name dictionary to ShoppingManagerPage, which is
 * pushed onto the navigation stack.
 */
using App.Classes.Model;
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class ShoppingPage : ContentPage
    {
        List<ShoppingModel> shoppingModelList;
        /// <summary>
        /// Total taps across all products; it equals the sum of the dictionary's values and never
        /// decreases on this page, so it reaches 1 only once.
        /// </summary>
        int numberProductAddToCart = 0;
        /// <summary>
        /// Maps a product's Name to the number of times it was added; the same dictionary instance
        /// is what OpenShoppingManagerPage passes on.
        /// </summary>
        Dictionary<string, int> numberAndTypeGasBox = new Dictionary<string, int>();
        public ShoppingPage()
        {
            InitializeComponent();
            // Cards are built once, when the page is constructed, so the grid does not follow
            // later changes to the list.
            AddDynamicGridLayout();
        }

        void OpenShoppingManagerPage()
        {
            ShoppingManagerPage shoppingManagerPage = new ShoppingManagerPage(numberAndTypeGasBox);
            Navigation.PushAsync(shoppingManagerPage);
        }

        void AddDynamicGridLayout()
        {
            shoppingModelList = new List<ShoppingModel>();
            shoppingModelList.Add(new ShoppingModel("CPS Gas Vàng 12kg", "990 đại lý đang bán"));
            shoppingModelList.Add(new ShoppingModel("CPS Gas Vàng 15kg", "990 đại lý đang bán"));
            shoppingModelList.Add(new ShoppingModel("CPS Gas Vàng 30kg", "990 đại lý đang bán"));
            shoppingModelList.Add(new ShoppingModel("CPS Gas Vàng 45kg", "990 đại lý đang bán"));
            shoppingModelList.Add(new ShoppingModel("Miss Đỏ 12kg", "990 đại lý đang bán"));
            shoppingModelList.Add(new ShoppingModel("TTAGAS Đỏ 12kg", "990 đại lý đang bán"));
            shoppingModelList.Add(new ShoppingModel("TTAGAS Vàng Bọc Nhựa", "990 đại lý đang bán"));

            var modelCount = shoppingModelList.Count;
            // Rows are half the count rounded up: for 7 models, 7 / 2 + 7 % 2 = 3 + 1 = 4 rows.
            int row = modelCount / 2 + modelCount % 2;
            int currentModel = 0;

            if (modelCount == 0)
            {
                return;
            }

            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    // Stops the odd last row after its single card: with 7 models, row 3 places
                    // model 6 at column 0, then currentModel reaches 7 and the inner loop breaks.
                    if (currentModel >= modelCount)
                    {
                        break;
                    }
                    // Models fill the grid row by row, so model k lands at column k % 2, row k /
                    // 2; model 4, for example, goes to column 0, row 2.
                    var shopping = shoppingModelList[currentModel];
                    var cardView = CreateCardView(shopping);
                    GridContainer.Children.Add(cardView, j, i); // "cardView" là đối tượng của view cần thêm vào grid;
                                                                //"j, i" là location của đối tượng. Ví dụ đối tượng 1 A[]: 0,0
                    currentModel++;
                }
            }
        }
        /// <summary>
        /// Wraps the photo, name, a thin separator and a horizontal row (store icon, store-count
        /// text, plus icon) in a rounded frame; only the plus icon is wired to the cart.
        /// </summary>
        View CreateCardView(ShoppingModel shopping)
        {
            var shoppingPhoto = new Image
            {
                Source = ThemeManager.Ic_Gas_temp,
                Aspect = Aspect.AspectFit, // for the main image
                HeightRequest = 150
            };

            var nameLabel = new Label
            {
                Text = shopping.Name,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var icStore = new Image
            {
                Source = ThemeManager.Ic_Store,
                Margin = new Thickness(5, 5, 0, 5)
            };
            shoppingPhoto.Aspect = Aspect.AspectFit; // for the main image
            icStore.HeightRequest = 40;
            icStore.WidthRequest = 40;

            var separator = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.Gray.MultiplyAlpha(0.1)
            };

            var numberOfStoresLabel = new Label
            {

                Text = shopping.NumberOfStore,
                FontSize = 12,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            var icPlus = new Image
            {
                Source = ThemeManager.Ic_Plus,
                Margin = new Thickness(0, 0, 2, 0),
            };

            icPlus.Aspect = Aspect.AspectFit; // for the main image
            icPlus.WidthRequest = 25;
            icPlus.HeightRequest = 25;
            // The lambda captures this card's model, so each plus icon adds its own product rather
            // than the last one built.
            icPlus.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => HandleAddToCart(shopping))
            });

            var productOptionLayout = new StackLayout
            {
                Spacing = 2,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { icStore, numberOfStoresLabel, icPlus }
            };

            var cardView = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { shoppingPhoto, nameLabel, separator, productOptionLayout }
            };

            var cardFrame = new Frame
            {
                Padding = 5,
                HasShadow = false,
                CornerRadius = 15,
                Content = cardView
            };
            cardFrame.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { })
            });

            return cardFrame;
        }

        /// <summary>
        /// The dictionary is keyed by Name alone, so two models sharing a name would add to one
        /// entry.
        /// </summary>
        void HandleAddToCart(ShoppingModel shopping)
        {
            numberProductAddToCart++;
            if(numberAndTypeGasBox.ContainsKey(shopping.Name))
            {
                numberAndTypeGasBox[shopping.Name]++;
            } else
            {
                numberAndTypeGasBox.Add(shopping.Name, 1);
            }


            // Runs only on the transition from an empty cart to one item, so the fade starts once
            // however many taps follow.
            if (numberProductAddToCart == 1)
            {
                // The async void call is not awaited, so IsVisible is set while the 1000 ms fade
                // to full opacity is still running.
                showCheckoutButtonAsync();
                CheckOutButton.IsVisible = true;
            }
            // After three taps the caption reads the payment text followed by " (3)".
            CheckOutButton.Text = ThemeManager.payment + " (" + numberProductAddToCart+")";
        }

        async void showCheckoutButtonAsync()
        {
            await CheckOutButton.FadeTo(1, 1000);
        }

        /// <summary>
        /// Ignores its sender and arguments; every click opens the manager page with the current
        /// dictionary.
        /// </summary>
        void Handle_Clicked(object sender, EventArgs e)
        {
            OpenShoppingManagerPage();
        }
    }
}
