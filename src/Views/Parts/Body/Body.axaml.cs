/*
 * Code-behind whose constructor only loads the body control's markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts.Body
{
    public partial class Body : UserControl
    {
        public Body()
        {
            InitializeComponent();
        }
    }
}
