using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Styling;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.Views;

namespace VSPaintMVVM
{
    public partial class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);

            // The code-built Button theme dresses the main window's action buttons; the code-built
            // MenuItem template (opening to the right) is worn by the items inside a top-level item.
            Resources["ActionButtonTheme"] = CreateButtonTheme();
            var subMenuItems = new Style(x => x.OfType<MenuItem>().Child().OfType<MenuItem>());
            subMenuItems.Setters.Add(new Setter(TemplatedControl.TemplateProperty, CreateMenuItemTemplate()));
            Styles.Add(subMenuItems);
        }

        /// <summary>
        /// The method is async void, so everything after the await, including the base call, runs
        /// four seconds later on the UI thread.
        /// </summary>
        public override async void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // Line below is needed to remove Avalonia data validation.
                // Without this line you will get duplicate validations from both Avalonia and CT
                DisableAvaloniaDataAnnotationValidation();

                var splashScreenContext = new SplashScreenViewModel();
                var splashScreen = new SplashScreen
                {
                    DataContext = splashScreenContext
                };
                
                // The splash screen is the lifetime's main window until the main window replaces
                // it below.
                desktop.MainWindow = splashScreen;

                splashScreen.Show();

                try
                {
                    // Wait for 4 seconds or until the window is closed
                    await Task.Delay(4000);
                }
                catch (TaskCanceledException)
                {
                    // The window was closed before the Delay completed
                    splashScreen.Close();
                    return;
                }
                
                // Create new master context
                var context = new MainWindowViewModel();

                var window = new MainWindow
                {
                    DataContext = context,
                };
                
                desktop.MainWindow = window;
                
                // Show the new window after bootup
                window.Show();
                // Close the splash only after the main window is shown, so at least one window is
                // open throughout.
                splashScreen.Close();
            }

            base.OnFrameworkInitializationCompleted();
        }
    }
}
