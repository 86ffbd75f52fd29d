/*
 * Code-behind for the first-start intro window, which switches between two pages and ends the
 * first-launch flow on the main view model. Its visibility is bound two-way to
 * IsWelcomeWindowVisible on the static ContextMainWindow, which is read once in the constructor,
 * so that property must be set before the window is built. Both the OK and close buttons lead to
 * CloseButtonWindow, which runs the first-launch setup once, guarded by
 * FirstLaunchInitializationOccured.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using VSPaintMVVM.Helpers;
using VSPaintMVVM.ViewModels.Windows;

namespace VSPaintMVVM.Views.Windows
{
    public partial class FirstStartIntroWindow : Window
    {
        public FirstStartIntroWindow()
        {
            InitializeComponent();
            // Both link buttons also go through the launcher's shared external-link handler.
            VSPaintHome.Click += MainWindowLauncherViewModel.OpenExternalLink;
            NexusModsLink.Click += MainWindowLauncherViewModel.OpenExternalLink;
            
            // Bind this windows properties to ContextMainWindow
            this.Bind(IsVisibleProperty, 
                new Binding
                {
                    Path = "IsWelcomeWindowVisible", 
                    Mode = BindingMode.TwoWay, 
                    Source = MainWindowLauncherViewModel.ContextMainWindow
                });
        }

        /// <summary>
        /// The hidden page is disabled as well, which keeps its controls from taking focus or
        /// input.
        /// </summary>
        private void SecondViewButton_OnClick(object? sender, RoutedEventArgs e)
        {
            IntroViewFirstPage.IsVisible = false;
            IntroViewFirstPage.IsEnabled = false;
            IntroViewSecondPage.IsVisible = true;
            IntroViewSecondPage.IsEnabled = true;
        }

        private void FirstViewButton_OnClick(object? sender, RoutedEventArgs e)
        {
            IntroViewSecondPage.IsVisible = false;
            IntroViewSecondPage.IsEnabled = false;
            IntroViewFirstPage.IsVisible = true;
            IntroViewFirstPage.IsEnabled = true;
        }

        private void OkButton_OnClick(object? sender, RoutedEventArgs e)
        {
            var mainWindow = MainWindowLauncherViewModel.ContextMainWindow;
            
            // If these two are true that means user has loaded profiles where there were already presets
            // Meaning, we can turn on the main content list
            if (mainWindow is { PresetListEnabled: true, IsPresetDropDownOpen: true })
            {
                // Presets are already loaded and the drop-down is open, so the content list is
                // shown. The un-awaited closure below hides both after 3.33 seconds on the UI
                // thread, after this window has already closed.
                mainWindow.IsContentListVisible = true;

                Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    // Wait for 3.33 seconds then turn it off
                    await Task.Delay(TimeSpan.FromSeconds(3.33));
                
                    mainWindow.IsPresetDropDownOpen = false;
                    mainWindow.IsContentListVisible = false;
                });
            }
            // This runs whether or not the list branch ran, but the window stays open if
            // first-launch setup has already happened.
            CloseButtonWindow();
        }
        
        private void GetDlcButton_OnClick(object? sender, RoutedEventArgs e)
        {
            var mainWindow = MainWindowLauncherViewModel.ContextMainWindow;
            // Does nothing when there is no main view model or when first-launch setup has already
            // run.
            if (mainWindow is null || mainWindow.FirstLaunchInitializationOccured)
                return;
            
            // OK is disabled and hidden while the upgrade runs on a thread-pool thread. That task
            // is not awaited.
            GetDlcButton.IsEnabled = false;
            OkButton.IsEnabled = false;
            OkButton.IsVisible = false;
            Task.Run(mainWindow.BackgroundUpgradeProcesses);
        }

        private void VSPaintHomepage_OnClick(object? sender, RoutedEventArgs e)
        {
            Helpers.ProcessHelpers.RunAsUser("https://vspaint.example/");
        }
        
        private void VSPaintNexusModLink_OnClick(object? sender, RoutedEventArgs e)
        {
            Helpers.ProcessHelpers.RunAsUser("https://www.nexusmods.com/mountandblade/mods/1279/");
        }

        private void CloseButton_OnClick(object? sender, RoutedEventArgs e)
        {
            // A DataContext that is not a MainWindowLauncherViewModel makes this cast throw. A
            // null DataContext just skips the stop call.
            var currentLauncherViewModel = (MainWindowLauncherViewModel?)DataContext;
            // Stops the coroutine that keeps re-activating this window, so it is not brought
            // forward again once closed.
            currentLauncherViewModel?.StopWindowActivationAttemptingCoroutine(IntroductionWindow);
            CloseButtonWindow();
        }

        private void CloseButtonWindow()
        {
            var mainWindow = MainWindowLauncherViewModel.ContextMainWindow;
            if(mainWindow is null || mainWindow.FirstLaunchInitializationOccured)
                return;
            mainWindow.HorizontalSearchDLCView.SearchBarTextBox.ActivateAvaloniaTextBox();
            // The flag is set before setup runs, so a later close from either button returns early
            // above.
            mainWindow.FirstLaunchInitializationOccured = true;
            mainWindow.FirstLaunchInitialization();
            // The window is closed only after setup has run.
            Close();
        }
    }
}
