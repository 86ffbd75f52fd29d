/*
 * Groups the body's parts so the view can bind each one.
 */
namespace VSPaintMVVM.ViewModels.Parts
{
    public class BodyViewModel(MainWindowViewModel main) : ViewModelBase
    {
        /// <summary>
        /// Receives the main view model; the grading parts need no arguments.
        /// </summary>
        public Content Content { get; } = new(main);
        public OveruseGrading OveruseGrading { get; } = new();
        public BehaviorGrading BehaviorGrading { get; } = new();
        public SizeGrading SizeGrading { get; } = new();
    }
}
