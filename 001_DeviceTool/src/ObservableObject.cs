/*
 * Declares an abstract base class that exposes the INotifyPropertyChanged event to data binding.
 */
namespace DeviceTool
{
    using System.ComponentModel;

    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
