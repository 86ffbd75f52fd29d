/*
 * Code-behind whose constructor only loads the footer's markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts
{
    public partial class Footer : UserControl
    {
        public Footer()
        {
            InitializeComponent();
        }
    }
}
