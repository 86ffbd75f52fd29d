using CommunityToolkit.Mvvm.ComponentModel;

namespace VSPaintMVVM.ViewModels.Parts
{
    /// <summary>
    /// The status line that build, backups and Get DLC write.
    /// </summary>
    public partial class FooterViewModel : ViewModelBase
    {
        [ObservableProperty]
        private string _status = "";
    }
}
