namespace VSPaintMVVM.ViewModels
{
    /// <summary>
    /// The splash binds nothing.
    /// </summary>
    public class SplashScreenViewModel : ViewModelBase
    {
    }
}
