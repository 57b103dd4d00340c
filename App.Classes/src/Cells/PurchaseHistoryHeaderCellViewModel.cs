/*
 * Header row for the purchase history list; it carries no data.
 */
namespace App.Classes.Cells
{
    public class PurchaseHistoryHeaderCellViewModel : PurchaseHistoryBaseViewModel
    {
        public PurchaseHistoryHeaderCellViewModel()
        {
        }
    }
}
