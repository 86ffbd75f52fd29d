/*
 * Window code-behind whose constructor only loads its markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Windows
{
    public partial class VSPaintPluginManager : Window
    {
        public VSPaintPluginManager()
        {
            InitializeComponent();
        }
    }
}
