/*
 * Chooses a cell layout for each list item by the type of its view model. Each selector builds its
 * DataTemplate instances once, in the constructor, and returns that same instance for every
 * matching item. It returns null for an item of any other type. Only the purchase history selector
 * has two layouts, a header row and a data row, so its list can hold both kinds of view model.
 */
using App.Classes.Cells;
using Xamarin.Forms;

namespace App.Classes
{
    public class RegisterCustomerPageTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Built once and shared by every matching row, so the list sees a single fixed template
        /// rather than a new one for each item.
        /// </summary>
        private readonly DataTemplate _cellTemplate;
        public RegisterCustomerPageTemplateSelector()
        {
            _cellTemplate = new DataTemplate(typeof(SearchCustomerCell));
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SearchCustomerCellViewModel)
            {
                return _cellTemplate;
            }
            return null;
        }
    }

    public class CustomerManagerPageTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _cellTemplate;
        public CustomerManagerPageTemplateSelector()
        {
            _cellTemplate = new DataTemplate(typeof(CustomerCell));
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is CustomerCellViewModel)
            {
                return _cellTemplate;
            }
            return null;
        }
    }

    public class ScannedCustomerPageTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _cellTemplate;
        public ScannedCustomerPageTemplateSelector()
        {
            _cellTemplate = new DataTemplate(typeof(ScannedCustomerCell));
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ScannedCustomerCellViewModel)
            {
                return _cellTemplate;
            }
            return null;
        }
    }

    /// <summary>
    /// Serves a list that mixes header rows and data rows, with one template kept for each kind of
    /// row.
    /// </summary>
    public class PurchaseHistoryPageTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _headerTemplate;
        private readonly DataTemplate _cellTemplate;
        public PurchaseHistoryPageTemplateSelector()
        {
            _headerTemplate = new DataTemplate(typeof(PurchaseHistoryHeaderCell));
            _cellTemplate = new DataTemplate(typeof(PurchaseHistoryDataCell));
        }
        /// <summary>
        /// Header view models are tested first. An item that is neither a header nor a data view
        /// model falls through to null.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is PurchaseHistoryHeaderCellViewModel)
            {
                return _headerTemplate;
            }
            else if (item is PurchaseHistoryDataCellViewModel)
            {
                return _cellTemplate;
            }
            return null;
        }
    }

    public class StoreSuggestionTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _cellTemplate;
        public StoreSuggestionTemplateSelector()
        {
            // Store suggestions reuse the address cell layout, so the items bound to this list
            // must be AddressCellViewModel instances to get a template.
            _cellTemplate = new DataTemplate(typeof(AddressCell));
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is AddressCellViewModel)
            {
                return _cellTemplate;
            }
            return null;
        }
    }


}
