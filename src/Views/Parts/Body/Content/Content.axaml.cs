/*
 * Code-behind whose constructor only loads the content control's markup.
 */
using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts.Body.Content
{
    public partial class Content : UserControl
    {
        public Content()
        {
            InitializeComponent();
        }
    }
}
