namespace VSPaintMVVM.ViewModels.Parts
{
    /// <summary>
    /// The main content list: the selected preset's files, shown while IsContentListVisible.
    /// </summary>
    public class Content(MainWindowViewModel main) : ViewModelBase
    {
        public MainWindowViewModel Main { get; } = main;
    }
}
