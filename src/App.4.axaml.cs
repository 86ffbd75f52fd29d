using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using VSPaintMVVM.UserDock.DocumentArea.Items;
using VSPaintMVVM.Utils.Icons;
using VSPaintMVVM.Utils.Math;
using VSPaintMVVM.Utils.Update;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.Views;

namespace VSPaintMVVM;

public partial class App : Application
{
    public override void Initialize()
    {
        // Loads App.axaml styles and resources first.
        AvaloniaXamlLoader.Load(this);

        IconManager.Initialize();
        GridSnapping.Initialize();
        GridStateManager.Initialize();       
        // Starts the update check before the main window exists.
        CheckForUpdates();
    }

    private void CheckForUpdates()
    {
        UpdateManager.CheckForUpdates();
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Only a classic desktop lifetime gets a main window; other lifetimes get none here.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new MainWindowView
            {
                DataContext = new EmptyViewModel(),
   
            };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
