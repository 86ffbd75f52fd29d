/*
 * Avalonia window code-behind whose constructor loads its XAML-defined layout.
 */
using Avalonia.Controls;


namespace VSPaintMVVM.Views
{
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            // Named controls from the markup exist only after this call.
            InitializeComponent();
        }
    }
}
