/*
 * Takes all its members from MainWindowLauncherViewModel; the intro window's data context.
 */
namespace VSPaintMVVM.ViewModels.Windows
{
    public class IntroductionWindowViewModel : MainWindowLauncherViewModel
    {
    }
}
