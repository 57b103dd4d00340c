/*
 * A Xamarin.Forms ListView that defaults to the RetainElement caching strategy and offers an event
 * to request a UI refresh.
 */
using System;
using Xamarin.Forms;

namespace App.Classes.Kit
{
    public class ExtendedListView : ListView
    {
        public ExtendedListView()
            : this(ListViewCachingStrategy.RetainElement)
        { }

        public ExtendedListView(ListViewCachingStrategy cacheStrategy)
            : base(cacheStrategy)
        { }

        public event EventHandler UIRefreshRequested;
        /// <summary>
        /// Only raises UIRefreshRequested; the list itself does nothing unless a handler is
        /// attached.
        /// </summary>
        public void RefreshUI()
        {
            UIRefreshRequested?.Invoke(this, new EventArgs());
        }
    }
}
