/*
 * Tests the main window on a later start. The constructor writes the first-launch marker, so no
 * intro opens and Presets, Build and Backups exist from the outset. Each test puts presets on disk
 * before opening the window, because the view model loads them only at construction and after its
 * own actions. The tests then drive the search menus, the backup menu items and the search box.
 * They check the footer status, the files under the data folder and the bound view model.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using VSPaintMVVM.ViewModels.Windows;
using Xunit;

namespace VSPaintMVVM.Tests;

public class MainWindowTests : LauncherTest
{
    public MainWindowTests() => FinishFirstLaunch();

    /// <summary>
    /// Looks in the ComboBox's items; Single fails the test on a missing or repeated label.
    /// </summary>
    private static Button MenuButton(ComboBox menu, string content) =>
        menu.Items.OfType<Button>().Single(button => (string?)button.Content == content);

    [AvaloniaFact]
    public void Activation_FocusesTheSearchBox_AndHandsThePresetDropDownOnToPresetsButton()
    {
        Preset("Alpha", "a.txt");
        var (window, context) = OpenMainWindow();
        // The static ContextMainWindow must be this window's view model once the window is open.
        Assert.Same(context, MainWindowLauncherViewModel.ContextMainWindow);
        var searchBox = window.HorizontalSearchDLCView.SearchBarTextBox;
        searchBox.Text = "alp";

        window.Activate();
        Dispatcher.UIThread.RunJobs();
        Assert.True(searchBox.IsFocused);
        // The caret lands after the text, at index 3 for "alp".
        Assert.Equal(3, searchBox.CaretIndex);

        // With focus on the drop-down button, activating again moves focus to the presets button
        // instead of the search box.
        window.PresetDropDownButton.Focus();
        window.Activate();
        Dispatcher.UIThread.RunJobs();
        Assert.True(window.PresetsButton.IsFocused);
        window.Close();
    }

    [AvaloniaFact]
    public void SearchMenuClick_RunsEscapeFunc_ClosingTheDropDownThenTheContentList()
    {
        Preset("Alpha", "a.txt");
        var (window, context) = OpenMainWindow();
        context.IsPresetDropDownOpen = true;
        context.IsContentListVisible = true;
        window.HorizontalSearchMenuButton.IsDropDownOpen = true;
        // The first Build click runs EscapeFunc, which closes the drop-down first and leaves the
        // content list, and the menu closes as well.
        Click(MenuButton(window.HorizontalSearchMenuButton, "Build"));
        Assert.False(context.IsPresetDropDownOpen);
        Assert.True(context.IsContentListVisible);
        Assert.False(window.HorizontalSearchMenuButton.IsDropDownOpen);

        window.HorizontalSearchMenuButton.IsDropDownOpen = true;
        // The second click closes the content list, after which EscapeFunc has nothing left to
        // close.
        Click(MenuButton(window.HorizontalSearchMenuButton, "Build"));
        Assert.False(context.IsContentListVisible);
        Assert.Null(context.EscapeFunc);
        window.Close();
    }

    [AvaloniaFact]
    public void Build_CopiesTheSelectedPresetIntoAnEmptiedBuildFolder_OrSaysNoneIsSelected()
    {
        Preset("Alpha", "a.txt", Path.Combine("sub", "b.txt"));
        var (window, context) = OpenMainWindow();
        window.HorizontalSearchMenuButton.IsDropDownOpen = true;
        var build = MenuButton(window.HorizontalSearchMenuButton, "Build");

        Click(build);
        // Build/ exists because the constructor's first-launch setup made it, so GetFiles works
        // while it is empty.
        Assert.Contains("No preset selected", context.Footer.Status);
        Assert.Empty(Directory.GetFiles(Data("Build")));

        // The stale file must vanish when Build/ is emptied, while sub/b.txt keeps its subfolder.
        File.WriteAllText(Data("Build", "stale.txt"), "old");
        context.SelectedPreset = "Alpha";
        Click(build);
        Assert.Equal(["a.txt", Path.Combine("sub", "b.txt")],
            Directory.GetFiles(Data("Build"), "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(Data("Build"), f)).Order());
        Assert.Contains("Built 2 files", context.Footer.Status);
        window.Close();
    }

    [AvaloniaFact]
    public void AutoBuild_BuildsAtOnce_ThenEachChosenPreset_UntilTurnedOff()
    {
        Preset("Alpha", "a.txt");
        Preset("Beta", "b.txt");
        var (window, context) = OpenMainWindow();
        context.SelectedPreset = "Alpha";
        window.HorizontalSearchMenuButton.IsDropDownOpen = true;
        var autoBuild = MenuButton(window.HorizontalSearchMenuButton, "Auto build");

        Click(autoBuild);
        Assert.StartsWith("Auto build on", context.Footer.Status);
        Assert.True(File.Exists(Data("Build", "a.txt")));

        // Choosing Beta rebuilds at once, emptying Alpha's a.txt out of Build/.
        context.SelectedPreset = "Beta";
        Assert.True(File.Exists(Data("Build", "b.txt")));
        Assert.False(File.Exists(Data("Build", "a.txt")));

        Click(autoBuild);
        Assert.Equal("Auto build off.", context.Footer.Status);
        // With auto build off, choosing Alpha leaves Beta's build in place.
        context.SelectedPreset = "Alpha";
        Assert.True(File.Exists(Data("Build", "b.txt")));
        window.Close();
    }

    [AvaloniaFact]
    public void Backups_CreateThenRestoreTheNewest_OrSayThereIsNone()
    {
        var (window, context) = OpenMainWindow();
        var items = window.GetLogicalDescendants().OfType<MenuItem>().ToList();
        var create = items.Single(item => (string?)item.Header == "Create backup");
        var restore = items.Single(item => (string?)item.Header == "Restore backup");

        // Backups/ exists but is empty here, so there is no newest file to restore.
        Click(restore);
        Assert.Equal("No backup to restore.", context.Footer.Status);

        Preset("Alpha", "a.txt");
        Click(create);
        var backup = Assert.Single(Directory.GetFiles(Data("Backups")));
        // The backup name must follow the fixed date-time pattern.
        Assert.Matches(@"Presets-\d{8}-\d{6}\.zip$", backup);

        // Presets/ is changed after the backup, so restoring must bring Alpha back and drop Stray.
        Directory.Delete(Data("Presets", "Alpha"), true);
        Preset("Stray", "s.txt");
        Click(restore);
        Assert.Equal(["Alpha"], context.Presets);
        Assert.True(File.Exists(Data("Presets", "Alpha", "a.txt")));
        window.Close();
    }

    [AvaloniaFact]
    public async Task GetDlc_ExtractsThePackageIntoPresets_AndSaysWhenTheDownloadFails()
    {
        var (window, context) = OpenMainWindow();
        window.VerticalSearchMenuButton.IsDropDownOpen = true;
        var getDlc = MenuButton(window.VerticalSearchMenuButton, "Get DLC");

        System.Environment.SetEnvironmentVariable("VSPAINT_DLC_URL", ServeDlc("Dlc1", "Dlc2"));
        Click(getDlc);
        // Footer.Status is empty until the download's UI step runs, so any text means it has
        // finished.
        await Until(() => context.Footer.Status.Length > 0);
        Assert.Equal("Got 2 DLC presets.", context.Footer.Status);
        Assert.Equal(["Dlc1", "Dlc2"], context.Presets);
        Assert.True(File.Exists(Data("Presets", "Dlc1", "preset.txt")));

        // Port 1 is used as an address where the download is expected to fail.
        System.Environment.SetEnvironmentVariable("VSPAINT_DLC_URL", "http://127.0.0.1:1/dlc.zip");
        window.VerticalSearchMenuButton.IsDropDownOpen = true;
        Click(getDlc);
        await Until(() => context.Footer.Status.StartsWith("DLC download failed"));
        // A failed download extracts nothing, so reloading finds the same two presets.
        Assert.Equal(["Dlc1", "Dlc2"], context.Presets);
        window.Close();
    }

    [AvaloniaFact]
    public void Presets_LoadAtStart_AndTheSearchTextFiltersTheCards()
    {
        var (empty, emptyContext) = OpenMainWindow();
        // An empty Presets/ disables the drop-down button.
        Assert.False(emptyContext.PresetListEnabled);
        Assert.False(empty.PresetDropDownButton.IsEffectivelyEnabled);
        empty.Close();

        Preset("Alpha", "a.txt");
        Preset("Beta", "b.txt");
        Preset("Alpine", "c.txt");
        var (window, context) = OpenMainWindow();
        Assert.True(window.PresetDropDownButton.IsEffectivelyEnabled);
        var cards = window.HorizontalSearchDLCView.Cards;
        // The cards show the presets sorted, whatever order they were created in.
        Assert.Equal(["Alpha", "Alpine", "Beta"], cards.Items.Cast<string>());

        // The filter is case-insensitive, so "alp" keeps Alpha and Alpine.
        window.HorizontalSearchDLCView.SearchBarTextBox.Text = "alp";
        Assert.Equal(["Alpha", "Alpine"], cards.Items.Cast<string>());
        window.Close();
    }
}
