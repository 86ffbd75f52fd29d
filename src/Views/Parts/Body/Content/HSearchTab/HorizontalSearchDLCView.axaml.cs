using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts.Body.Content.HSearchTab;

/// <summary>
/// The search bar and the preset cards it filters.
/// </summary>
public partial class HorizontalSearchDLCView : UserControl
{
    public HorizontalSearchDLCView()
    {
        InitializeComponent();
    }
}
