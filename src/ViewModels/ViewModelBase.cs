/*
 * Common base giving every view model ObservableObject's property-change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VSPaintMVVM.ViewModels
{
    public class ViewModelBase : ObservableObject
    {
    }
}
