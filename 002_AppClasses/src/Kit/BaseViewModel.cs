using System.ComponentModel;

namespace App.Classes.Kit
{
    /// <summary>
    /// Base of the cell view models, so bindings can observe them.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
