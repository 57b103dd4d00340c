/*
 * Builds a shopping page from a map of gas names to quantities, with one row per entry showing an
 * icon, the name, a line price and a minus/plus counter. The constructor loads the XAML, makes the
 * page its own binding context, then calls init, which calls addView for each entry and adds up
 * the total. Each unit is priced at 300000, and taps on plus or minus update the row's count, its
 * price label and TotalPrice together.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Classes.Screens
{
	public partial class ShoppingManagerPage : ContentPage
	{
		/// <summary>
		/// Gas name to starting quantity, as passed in; read only by init.
		/// </summary>
		Dictionary<string, int> numberAndTypeGasBox;

		int totalPrice = 0;

		public string Price { get; }

		/// <summary>
		/// String view of totalPrice for binding; the setter parses with Convert.ToInt32, so a
		/// non-numeric value throws, and then raises change notification.
		/// </summary>
		public string TotalPrice {
			get
			{
				return "" + totalPrice;
			}
			set
			{
				totalPrice = Convert.ToInt32(value);
				OnPropertyChanged("TotalPrice");
			}
		}

		public ShoppingManagerPage(Dictionary<string, int> numberAndTypeGasBox)
		{
			InitializeComponent();
			this.numberAndTypeGasBox = numberAndTypeGasBox;
			BindingContext = this;
			init();
		}

		void init()
		{
			// A null or empty map adds no rows and leaves the total at 0.
			if (numberAndTypeGasBox != null && numberAndTypeGasBox.Count > 0)
			{
				int i = 0;
				foreach (KeyValuePair<string, int> entry in numberAndTypeGasBox)
				{
					addView(entry.Key, entry.Value, i);
					i++;
					// Adds 300000 per unit, e.g. quantities 2 then 1 give 600000 then 900000.
					TotalPrice = "" + (totalPrice + 300000 * entry.Value);
				}
			}
		}

		/// <summary>
		/// Appends one grid and a thin separator to Container; value is captured by both tap
		/// handlers, so each row keeps its own running count.
		/// </summary>
		void addView(string key, int value, int row)
		{
			//Setup Layout
			var gasIcon = new Image() { HeightRequest = 150, WidthRequest = 100, Aspect = Aspect.AspectFit, Source = ThemeManager.Ic_Gas_temp, HorizontalOptions = LayoutOptions.Center };

			var nameOfGas = new Label() { Text = key, FontSize = 17, HorizontalOptions = LayoutOptions.FillAndExpand };

			var numberOfGas = new Label() { Text = "" + value, WidthRequest = 70, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HeightRequest = 30 };

			BoxView view = new BoxView
			{
				Color = Color.White,
				WidthRequest = 70,
				HeightRequest = 30
			};

			// The black background showing around the white box, which is offset by 2, draws a
			// border around the count label.
			var rellayout = new RelativeLayout() { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Black, Padding = new Thickness(1) };
			rellayout.Children.Add(view, Constraint.Constant(2), Constraint.Constant(2));
			rellayout.Children.Add(numberOfGas, Constraint.Constant(2), Constraint.Constant(2));
			var plusButton = new Label() { HeightRequest = 30, WidthRequest = 30, Text = "+", FontAttributes = FontAttributes.Bold, TextColor = Color.Black, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, BackgroundColor = Color.FromHex("#EAEDED") };
			var minusButton = new Label() { HeightRequest = 30, WidthRequest = 30, Text = "-", TextColor = Color.Black, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, BackgroundColor = Color.FromHex("#EAEDED") };

			var controllerNumber = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 5, 0), Children = { minusButton, rellayout, plusButton }, Spacing = 2 };
			// Line price for this entry, e.g. 3 units show ThemeManager.total followed by 900000.
			var price = new Label() { FontSize = 17, Text = ThemeManager.total + (300000 * value) };
			var gasStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.CenterAndExpand, Children = { nameOfGas, price, controllerNumber } };
			var lineBoxView = new BoxView { BackgroundColor = Color.Black.MultiplyAlpha(0.2), HeightRequest = 1, Margin = new Thickness(5, 0, 5, 0) };

			Grid itemGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection {
					new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) }
				}
			};

			itemGrid.Children.Add(gasIcon, 0, 0);
			itemGrid.Children.Add(gasStackLayout, 1, 0);

			Container.Children.Add(itemGrid);
			Container.Children.Add(lineBoxView);
			//Setup touch event
			plusButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { numberOfGas.Text = "" + (++value); TotalPrice = "" + (totalPrice + 300000); price.Text = ThemeManager.total + (300000 * value); }) });

			// Mirrors the plus handler but only while the count is positive, so a row's count
			// never drops below zero.
			minusButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (value > 0) { numberOfGas.Text = "" + (--value); TotalPrice = "" + (totalPrice - 300000); price.Text = ThemeManager.total + (300000 * value); } }) });
		}
	}
}
