using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace VSPaintMVVM.ViewModels.Windows
{
    /// <summary>
    /// The base of the launcher's window view models.
    /// </summary>
    public class MainWindowLauncherViewModel : ViewModelBase
    {
        private readonly Dictionary<Window, DispatcherTimer> _activationCoroutines = new();

        /// <summary>
        /// The main window's view model, set once the main window knows its DataContext.
        /// </summary>
        public static MainWindowViewModel? ContextMainWindow { get; set; }

        public static event EventHandler? OnWindowFocused;
        public static event EventHandler? OnWindowDefocused;

        public static void WindowFocused(object? sender, EventArgs e) => OnWindowFocused?.Invoke(sender, e);

        public static void WindowDefocused(object? sender, EventArgs e) => OnWindowDefocused?.Invoke(sender, e);

        /// <summary>
        /// A link was opened, so the window that holds the sender stops taking the front back from
        /// the browser.
        /// </summary>
        public static void OpenExternalLink(object? sender, RoutedEventArgs e)
        {
            if (TopLevel.GetTopLevel(sender as Visual) is Window { DataContext: MainWindowLauncherViewModel launcher } window)
                launcher.StopWindowActivationAttemptingCoroutine(window);
        }

        /// <summary>
        /// Brings the window to the front a few times a second until it is stopped, hidden or closed.
        /// </summary>
        public void StartWindowActivationAttemptingCoroutine(Window window)
        {
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            timer.Tick += (_, _) =>
            {
                if (window.IsVisible)
                    window.Activate();
                else
                    StopWindowActivationAttemptingCoroutine(window);
            };
            _activationCoroutines[window] = timer;
            timer.Start();
        }

        public void StopWindowActivationAttemptingCoroutine(Window window)
        {
            if (_activationCoroutines.Remove(window, out var timer))
                timer.Stop();
        }
    }
}
