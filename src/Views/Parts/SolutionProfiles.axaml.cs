using Avalonia.Controls;

namespace VSPaintMVVM.Views.Parts
{
    /// <summary>
    /// Lists the presets in a popup, open while IsPresetDropDownOpen; choosing one selects it.
    /// </summary>
    public partial class SolutionProfiles : UserControl
    {
        public SolutionProfiles()
        {
            InitializeComponent();
        }

        public bool IsPopupOpen => ProfilesPopup.IsOpen;
    }
}
