/*
 * Builds a purchase history data row from one history record, copying its date, goods name and
 * quantity and keeping the record in Model.
 */
using App.Classes.DTOs;

namespace App.Classes.Cells
{
    public class PurchaseHistoryDataCellViewModel : PurchaseHistoryBaseViewModel
    {
        public PurchaseHistoryDataCellViewModel(HistoryDTO data)
        {
            Date = data.invoiceDate;
            Name = data.goodName;
            Quality = data.goodsQuantity;
            Model = data;
        }

        public string Date { get; set; }
        public string Name { get; set; }
        public int Quality { get; set; }
        public HistoryDTO Model { get; set; }
    }
}
