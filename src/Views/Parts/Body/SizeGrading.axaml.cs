/*
 * Code-behind whose constructor only loads the control's markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts.Body
{
    public partial class SizeGrading : UserControl
    {
        public SizeGrading()
        {
            InitializeComponent();
        }
    }
}
