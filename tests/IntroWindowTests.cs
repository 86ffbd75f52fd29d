/*
 * Drives the first-start intro window headlessly. Every test gets an empty data folder from
 * LauncherTest, so building the main window finds no marker and opens the intro, which Start
 * catches as it opens. The tests click Next and Back, OK, Get DLC, the links and Close. They check
 * that each way out runs the first-launch setup once and leaves the marker, so a fresh view model
 * hides the welcome window. They also check that it ends the intro's repeated activation, which
 * ActivationsOf counts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.ViewModels.Windows;
using VSPaintMVVM.Views;
using VSPaintMVVM.Views.Windows;
using Xunit;

namespace VSPaintMVVM.Tests;

public class IntroWindowTests : LauncherTest
{
    /// <summary>
    /// Opens the main window and returns the intro window that it opened, if any.
    /// </summary>
    private static (MainWindow Window, MainWindowViewModel Context, FirstStartIntroWindow? Intro) Start()
    {
        FirstStartIntroWindow? intro = null;
        // The handler is removed when the using block ends, so intros opened by later tests are
        // not caught; one opened during OpenMainWindow is.
        using (Window.WindowOpenedEvent.AddClassHandler<FirstStartIntroWindow>((opened, _) => intro = opened))
        {
            var (window, context) = OpenMainWindow();
            // The windows take their first activation before a person clicks anything.
            Dispatcher.UIThread.RunJobs();
            return (window, context, intro);
        }
    }

    /// <summary>
    /// A new view model reads the marker file again, so this reports what is on disk rather than
    /// the open window's state.
    /// </summary>
    private static bool FirstLaunchDone() => !new MainWindowViewModel().IsWelcomeWindowVisible;

    /// <summary>
    /// Single fails the test when no button, or more than one, shows that text.
    /// </summary>
    private static Button ButtonOf(Window window, string content) =>
        window.GetVisualDescendants().OfType<Button>().Single(button => (string?)button.Content == content);

    /// <summary>
    /// Counts how often the window is brought to the front over half a second.
    /// </summary>
    private static async Task<int> ActivationsOf(Window window)
    {
        var count = 0;
        EventHandler counter = (_, _) => count++;
        window.Activated += counter;
        // Only Activated events raised during the wait are counted; the handler is removed before
        // returning.
        await Task.Delay(600);
        window.Activated -= counter;
        return count;
    }

    [AvaloniaFact]
    public async Task FirstStart_OpensTheIntro_ALaterStartDoesNot()
    {
        var (window, context, intro) = Start();
        Assert.True(context.IsWelcomeWindowVisible);
        Assert.NotNull(intro);
        Assert.True(intro.IsVisible);
        Assert.IsType<IntroductionWindowViewModel>(intro.DataContext);
        // More than zero activations while it stays open shows that the intro keeps coming to the
        // front.
        Assert.True(await ActivationsOf(intro) > 0);
        intro.Close();
        window.Close();

        // Writes the marker, so the second Start is a later start and opens no intro.
        FinishFirstLaunch();
        var (later, laterContext, laterIntro) = Start();
        Assert.False(laterContext.IsWelcomeWindowVisible);
        Assert.Null(laterIntro);
        later.Close();
    }

    [AvaloniaFact]
    public void Pages_NextShowsTheSecondPage_BackTheFirst()
    {
        var (window, _, intro) = Start();
        ButtonOf(intro!, "Next").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // After each step the hidden page must also be disabled, and the shown one enabled.
        Assert.False(intro!.IntroViewFirstPage.IsVisible || intro.IntroViewFirstPage.IsEnabled);
        Assert.True(intro.IntroViewSecondPage.IsVisible && intro.IntroViewSecondPage.IsEnabled);

        ButtonOf(intro, "Back").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.True(intro.IntroViewFirstPage.IsVisible && intro.IntroViewFirstPage.IsEnabled);
        Assert.False(intro.IntroViewSecondPage.IsVisible || intro.IntroViewSecondPage.IsEnabled);
        intro.Close();
        window.Close();
    }

    [AvaloniaFact]
    public async Task Ok_WithPresets_ShowsTheContentList_InitializesOnce_AndCloses()
    {
        Preset("Alpha", "a.txt");
        var (window, context, intro) = Start();
        // A preset on disk makes the constructor open the drop-down on a first start.
        Assert.True(context.IsPresetDropDownOpen);

        Click(intro!.OkButton);
        Assert.True(context.IsContentListVisible);
        Assert.True(context.FirstLaunchInitializationOccured);
        Assert.True(FirstLaunchDone());
        Assert.False(intro.IsVisible);
        Assert.True(window.HorizontalSearchDLCView.SearchBarTextBox.IsFocused);

        // Until polls for up to ten seconds for the content list to hide with no further input,
        // and the drop-down must stay closed.
        await Until(() => !context.IsContentListVisible);
        Assert.False(context.IsPresetDropDownOpen);
        window.Close();
    }

    [AvaloniaFact]
    public async Task GetDlc_DownloadsThePresets_ThenHidesTheIntroAndInitializes()
    {
        // ServeDlc answers a single request, so the intro's one click must be the only download.
        Environment.SetEnvironmentVariable("VSPAINT_DLC_URL", ServeDlc("Dlc1"));
        var (window, context, intro) = Start();

        Click(intro!.GetDlcButton);
        // While the download runs, OK is hidden and Get DLC is disabled.
        Assert.False(intro.OkButton.IsVisible || intro.GetDlcButton.IsEnabled);
        await Until(() => !intro.IsVisible);
        // Only the served preset exists, since the data folder started empty.
        Assert.Equal(["Dlc1"], context.Presets);
        Assert.True(context.FirstLaunchInitializationOccured);
        Assert.True(FirstLaunchDone());
        intro.Close();
        window.Close();

        // Without the main window's context, Get DLC has nowhere to download to and does nothing.
        window.DataContext = null;
        var lone = (FirstStartIntroWindow)new ViewLocator().Build(new IntroductionWindowViewModel())!;
        Click(lone.GetDlcButton);
        Assert.True(lone.GetDlcButton.IsEnabled && lone.OkButton.IsVisible);
        lone.Close();
    }

    [AvaloniaFact]
    public async Task Links_OpenTheirAddressForTheUser_AndStopTheActivationCoroutine()
    {
        // A stand-in for xdg-open, first on PATH, notes each address it is asked to open.
        var opened = Path.Combine(Home, "opened.txt");
        // The script appends its first argument to opened.txt; with Home put first on PATH, it is
        // the program found for each link's address.
        File.WriteAllText(Path.Combine(Home, "xdg-open"), $"#!/bin/sh\necho \"$1\" >> '{opened}'\n");
        // Without the execute bit the shell could not run the file.
        File.SetUnixFileMode(Path.Combine(Home, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", Home + ":" + path);
        try
        {
            foreach (var (link, address) in new[] { ("VSPaintHome", "https://vspaint.example/"), ("NexusModsLink", "https://www.nexusmods.com/mountandblade/mods/1279/") })
            {
                var (window, _, intro) = Start();
                Click(intro!.FindControl<Button>(link)!);
                // Waits until this link's address has been appended, then checks that the click
                // also ended the activations.
                await Until(() => File.Exists(opened) && File.ReadAllText(opened).Contains(address));
                Assert.Equal(0, await ActivationsOf(intro));
                intro.Close();
                window.Close();
            }
        }
        finally
        {
            // PATH is process-wide, so it is put back even when an assertion fails.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [AvaloniaFact]
    public async Task Close_StopsTheCoroutine_Initializes_AndCloses()
    {
        var (window, context, intro) = Start();
        // Close alone must hide the intro, run the setup and write the marker.
        Click(ButtonOf(intro!, "Close"));

        Assert.False(intro!.IsVisible);
        Assert.True(context.FirstLaunchInitializationOccured);
        Assert.True(FirstLaunchDone());
        Assert.Equal(0, await ActivationsOf(intro));
        window.Close();
    }
}
