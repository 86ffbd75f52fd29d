/*
 * Observable view model with no members of its own.
 */
namespace VSPaintMVVM.ViewModels.Windows
{
    public class VanillaWarbandViewModel : ViewModelBase
    {
    }
}
