/*
 * Checks the start-up sequence and the app's styles. The first test runs a second App under a
 * classic desktop lifetime and expects a splash screen before the main window and its view model.
 * The second opens the Backups menu and checks the popup placements, the action button and slider
 * themes, and the slider's single thumb.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.Views;
using Xunit;

namespace VSPaintMVVM.Tests;

public class StartAndThemeTests : LauncherTest
{
    [AvaloniaFact]
    public async Task Start_ShowsTheSplash_ThenTheMainWindow()
    {
        // With the marker written, this start is a later start.
        FinishFirstLaunch();
        // The headless App is already set up without a lifetime, so a second App runs the start.
        var lifetime = new ClassicDesktopStyleApplicationLifetime();
        new App { ApplicationLifetime = lifetime }.OnFrameworkInitializationCompleted();
        var splash = Assert.IsType<SplashScreen>(lifetime.MainWindow);
        Assert.True(splash.IsVisible);

        // Until polls while the start replaces the splash with the main window.
        await Until(() => lifetime.MainWindow is MainWindow);
        Assert.IsType<MainWindowViewModel>(lifetime.MainWindow!.DataContext);
        Assert.True(lifetime.MainWindow.IsVisible);
        Assert.False(splash.IsVisible);
        lifetime.MainWindow.Close();
    }

    [AvaloniaFact]
    public void Themes_TopLevelMenuOpensBelow_SubItemsToTheRight_ActionButtonsAndSlidersWearTheirs()
    {
        FinishFirstLaunch();
        var (window, _) = OpenMainWindow();
        var backups = window.GetLogicalDescendants().OfType<MenuItem>().Single(item => (string?)item.Header == "Backups");
        backups.IsSubMenuOpen = true;
        var createBackup = (MenuItem)backups.Items[0]!;
        // Layout is forced so the opened menu's templates, and their PART_Popup parts, exist.
        window.UpdateLayout();

        Popup PopupOf(MenuItem item) => item.GetVisualDescendants().OfType<Popup>().Single(p => p.Name == "PART_Popup");
        Assert.Equal(PlacementMode.BottomEdgeAlignedLeft, PopupOf(backups).Placement);
        Assert.Equal(PlacementMode.RightEdgeAlignedTop, PopupOf(createBackup).Placement);

        var build = window.HorizontalSearchMenuButton.Items.OfType<Button>().First();
        Assert.Same(Application.Current!.FindResource("ActionButtonTheme"), build.Theme);
        Assert.Same(Application.Current.FindResource("HoriSlider"), window.VerticalSlider.Theme);
        // The slider template must hold exactly one thumb.
        Assert.Single(window.VerticalSlider.GetVisualDescendants().OfType<Thumb>());
        window.Close();
    }
}
