/*
 * Avalonia's data templating turns view models into views here: Match accepts only ViewModelBase
 * instances. Build tests the object against a fixed chain of types and returns a new control for
 * the first that fits. Nothing is cached, and Build itself sets no DataContext on the view it
 * returns.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.ViewModels.Parts;
using VSPaintMVVM.Views.Parts;

namespace VSPaintMVVM
{
    public class ViewLocator : IDataTemplate
    {
        /// <summary>
        /// The type tests run top to bottom and the first match returns, so a view model deriving
        /// from a type listed earlier would get that earlier view.
        /// </summary>
        public Control? Build(object? data)
        {
            if (data is null)
                return null;

            // TopLevel UIs
            if (data is MainWindowViewModel)
                return new Views.MainWindow();

            // Parts UIs
            if (data is BodyViewModel)
                return new Views.Parts.Body.Body();

            if (data is FooterViewModel)
                return new Views.Parts.Footer();
            
            if (data is OveruseGrading)
                return new Views.Parts.Body.OveruseGrading();
            
            if (data is BehaviorGrading)
                return new Views.Parts.Body.BehaviorGrading();

            if (data is SizeGrading)
                return new Views.Parts.Body.SizeGrading();
            
            if (data is Content)
                return new Views.Parts.Body.Content.Content();

            // Sub-windows
            if (data is ViewModels.Windows.IntroductionWindowViewModel)
                return new Views.Windows.FirstStartIntroWindow();
            
            if (data is ViewModels.Windows.PluginManagerViewModel)
                return new Views.Windows.VSPaintPluginManager();
            
            if (data is ViewModels.Windows.VanillaWarbandUIViewModel)
                return new Views.Windows.VanillaWarbandPreview();
            
            if (data is ViewModels.Windows.VanillaWarbandViewModel)
                return new Views.Windows.VanillaWarband();

            // Any other view model, listed nowhere above, yields a placeholder text naming its
            // full type instead of null.
            return new TextBlock { Text = "Not Found: " + data.GetType().FullName };
        }

        public bool Match(object? data)
        {
            // Build is only asked for data this accepts.
            return data is ViewModelBase;
        }
    }
}
