/*
 * Headless Avalonia tests check two things: that the view locator maps each view model to its
 * view, and that the main window shows that view model's state. Each test first calls
 * FinishFirstLaunch, then works only through the locator or the opened main window and its data
 * context.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.ViewModels.Parts;
using VSPaintMVVM.ViewModels.Windows;
using VSPaintMVVM.Views.Parts;
using Xunit;

namespace VSPaintMVVM.Tests;

public class ViewLocatorTests : LauncherTest
{
    /// <summary>
    /// Derives from ViewModelBase but has no view, so it reaches the locator's fallback branch.
    /// </summary>
    private sealed class UnmappedViewModel : ViewModelBase;

    [AvaloniaFact]
    public void EachMappedViewModelGetsItsView_OthersTheNotFoundText_AndOnlyViewModelsMatch()
    {
        FinishFirstLaunch();
        var main = new MainWindowViewModel();
        var locator = new ViewLocator();
        (ViewModelBase Model, Type View)[] mapped =
        [
            (main, typeof(Views.MainWindow)),
            (main.Body, typeof(Views.Parts.Body.Body)),
            (main.Footer, typeof(Footer)),
            (main.Body.OveruseGrading, typeof(Views.Parts.Body.OveruseGrading)),
            (main.Body.BehaviorGrading, typeof(Views.Parts.Body.BehaviorGrading)),
            (main.Body.SizeGrading, typeof(Views.Parts.Body.SizeGrading)),
            (main.Body.Content, typeof(Views.Parts.Body.Content.Content)),
            (new IntroductionWindowViewModel(), typeof(Views.Windows.FirstStartIntroWindow)),
            (new PluginManagerViewModel(), typeof(Views.Windows.VSPaintPluginManager)),
            (new VanillaWarbandUIViewModel(), typeof(Views.Windows.VanillaWarbandPreview)),
            (new VanillaWarbandViewModel(), typeof(Views.Windows.VanillaWarband)),
        ];
        // Windows are closed as soon as their type is checked, so no built window stays open past
        // its check.
        foreach (var (model, view) in mapped)
        {
            var built = locator.Build(model);
            Assert.IsType(view, built);
            (built as Window)?.Close();
        }

        // The fallback text is "Not Found: " followed by the view model's full type name, so the
        // nested type's name appears with its '+' separator.
        var notFound = Assert.IsType<TextBlock>(locator.Build(new UnmappedViewModel()));
        Assert.Equal("Not Found: " + typeof(UnmappedViewModel).FullName, notFound.Text);
        // A null model yields null rather than the fallback TextBlock.
        Assert.Null(locator.Build(null));
        Assert.True(locator.Match(main.Footer));
        // Match only accepts view models, so a plain string is rejected.
        Assert.False(locator.Match("Alpha"));
    }

    [AvaloniaFact]
    public void MainWindow_ShowsBodyAndFooter_TheStatusAfterABuild_AndTheContentListWhileVisible()
    {
        FinishFirstLaunch();
        // The preset's two files are what the "Built 2 files" status below counts, one of them in
        // a subfolder.
        Preset("Alpha", "a.txt", Path.Combine("sub", "b.txt"));
        var (window, context) = OpenMainWindow();
        var footer = Assert.Single(window.GetVisualDescendants().OfType<Footer>());
        var body = Assert.Single(window.GetVisualDescendants().OfType<Views.Parts.Body.Body>());
        var content = Assert.Single(body.GetVisualDescendants().OfType<Views.Parts.Body.Content.Content>());
        Assert.Single(body.GetVisualDescendants().OfType<Views.Parts.Body.SizeGrading>());

        context.SelectedPreset = "Alpha";
        // The dropdown is opened first so its button items can be clicked.
        window.HorizontalSearchMenuButton.IsDropDownOpen = true;
        Click(window.HorizontalSearchMenuButton.Items.OfType<Button>().First());
        // The footer's StatusLine has to show the same text as the footer view model's Status
        // after the build.
        Assert.Equal(context.Footer.Status, footer.StatusLine.Text);
        Assert.StartsWith("Built 2 files", footer.StatusLine.Text);

        // The list stays hidden until IsContentListVisible is set on the context.
        Assert.False(content.ContentList.IsVisible);
        context.IsContentListVisible = true;
        Assert.True(content.ContentList.IsVisible);
        // The items are sorted before comparing, so the order the list shows them in doesn't
        // matter.
        Assert.Equal(["a.txt", Path.Combine("sub", "b.txt")], content.ContentList.Items.Cast<string>().Order());
        window.Close();
    }
}
