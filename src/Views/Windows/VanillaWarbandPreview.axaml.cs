/*
 * Window code-behind whose constructor only loads its markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Windows
{
    public partial class VanillaWarbandPreview : Window
    {
        public VanillaWarbandPreview()
        {
            InitializeComponent();
        }
    }
}
