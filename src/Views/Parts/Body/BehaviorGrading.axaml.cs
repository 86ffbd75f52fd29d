/*
 * Code-behind whose constructor only loads the control's markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts.Body
{
    public partial class BehaviorGrading : UserControl
    {
        public BehaviorGrading()
        {
            InitializeComponent();
        }
    }
}
