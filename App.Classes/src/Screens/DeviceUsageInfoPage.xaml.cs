/*
 * Shows usage statistics bound to a StatisticsViewModel, starting with the weekly one (argument
 * 0). Tapping StatisticBtn opens an action sheet offering the week and month titles. The choice
 * sets the label and replaces the binding context with a new view model: 0 for week, 1 for month.
 */
using System;
using App.Classes.Model;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class DeviceUsageInfoPage : ContentPage
    {
        public DeviceUsageInfoPage()
        {
            InitializeComponent();
            BindingContext = new StatisticsViewModel(0);
            LastChangedDate.Text = "12/03/2018";

            StatisticBtn.GestureRecognizers.Add(new TapGestureRecognizer{
                Command = new Command(() => HandleStatisticBtnClickedAsync())});
        }

        async void HandleStatisticBtnClickedAsync()
        {
            var weekTitle = ThemeManager.statistic_week;
            var monthTitle = ThemeManager.statistic_month;
            // The result is null if the sheet is dismissed, and "Cancel" if that button is chosen.
            // Neither matches a title, so the current view stays.
            var action = await   DisplayActionSheet(null, "Cancel", null, weekTitle, monthTitle);
            if (action != null)
            {
                
                if (action.Equals(weekTitle))
                {
                    StatisticLbl.Text = weekTitle;
                    BindingContext = new StatisticsViewModel(0);
                }
                else if (action.Equals(monthTitle))
                {
                    StatisticLbl.Text = monthTitle;
                    BindingContext = new StatisticsViewModel(1);
               }
            }

        }

    }
}
