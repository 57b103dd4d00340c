/*
 * Common base type shared by the purchase history header and data rows.
 */
using App.Classes.Kit;

namespace App.Classes.Cells
{
    public class PurchaseHistoryBaseViewModel : BaseViewModel
    {
        public PurchaseHistoryBaseViewModel()
        {
        }
    }
}
