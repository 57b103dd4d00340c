/*
 * Cell view model that raises SizeUpdateRequested when asked, so listeners can remeasure the cell.
 */
using System;

namespace App.Classes.Kit
{
    public class BaseCellViewModel : BaseViewModel, ICellViewModel
    {
        public BaseCellViewModel()
        {
        }

        public event EventHandler SizeUpdateRequested;
        public void ForceUpdateSize()
        {
            SizeUpdateRequested?.Invoke(this, new EventArgs());
        }
    }
}
