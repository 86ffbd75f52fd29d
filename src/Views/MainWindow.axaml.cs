using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using System;
using Avalonia.Controls.Presenters;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using VSPaintMVVM.Helpers;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.ViewModels.Windows;

namespace VSPaintMVVM.Views
{
    public partial class MainWindow : Window
    {
        private bool _isTextBoxNotVisibleToImget;
        private bool _needsFocus = true;
        private bool _reactivateFocusRingMainContent;
        
        public MainWindow()
        {
            InitializeComponent();
#if DEBUG
            this.AttachDevTools();
#endif
            HorizontalSearchMenuButton.AddHandler(Button.ClickEvent, ButtonClicked);
            VerticalSearchMenuButton.AddHandler(Button.ClickEvent, ButtonClicked);
            
            Activated += MainWindowLauncherViewModel.WindowFocused;
            Deactivated += MainWindowLauncherViewModel.WindowDefocused;
            MainWindowLauncherViewModel.OnWindowFocused += Window_OnFocused;
            MainWindowLauncherViewModel.OnWindowDefocused += Window_OnDefocused;
        }

        /// <summary>
        /// The caller's initializer sets DataContext after the constructor, so the main view model is
        /// known only here.
        /// </summary>
        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);
            MainWindowLauncherViewModel.ContextMainWindow = (MainWindowViewModel?)DataContext;
            if (DataContext is MainWindowViewModel context)
                context.HorizontalSearchDLCView = HorizontalSearchDLCView;
        }

        /// <summary>
        /// On the first start the intro window opens once the main window shows. It shows itself, as
        /// its visibility is bound to IsWelcomeWindowVisible, and its activation coroutine keeps it
        /// over the main window.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            if (DataContext is not MainWindowViewModel { IsWelcomeWindowVisible: true })
                return;
            var introContext = new IntroductionWindowViewModel();
            var intro = (Window)new ViewLocator().Build(introContext)!;
            intro.DataContext = introContext;
            introContext.StartWindowActivationAttemptingCoroutine(intro);
        }

        private void ButtonClicked(object? sender, RoutedEventArgs e)
        {
            if (MainWindowLauncherViewModel.ContextMainWindow is { EscapeFunc: not null })
                MainWindowLauncherViewModel.ContextMainWindow.EscapeFunc.Invoke();
        }

        private void Window_OnFocused(object? sender, EventArgs e)
        {
            #nullable enable
            IInputElement? element = FocusManager?.GetFocusedElement();
            #nullable disable
            if (element == null && _needsFocus || ReferenceEquals(element, GetFirstTopLevel(VerticalSlider)) || 
                ReferenceEquals(element, HorizontalSlider))
            {
                HorizontalSearchDLCView.SearchBarTextBox.ActivateAvaloniaTextBox();
                _needsFocus = false;
            }
            else if (_reactivateFocusRingMainContent && element is MenuItem)
            {
                _reactivateFocusRingMainContent = false;
                PresetDropDownButton.Focus(NavigationMethod.Directional);
            }
            else if (ReferenceEquals(element, PresetDropDownButton) && !SolutionProfiles.IsPopupOpen)
            {
                PresetsButton.Focus(NavigationMethod.Directional);
            }
            else if (element is MenuItem) 
            {
                _reactivateFocusRingMainContent = true;
            }
        }

        private void Window_OnDefocused(object? sender, EventArgs e)
        {
            _needsFocus = true;
        }

        // Helper method to find the first TopLevel ancestor
        private static TopLevel GetFirstTopLevel(Control visual)
        {
            for (Visual currentVisual = visual; currentVisual != null; currentVisual = currentVisual.GetVisualParent())
            {
                if (currentVisual is TopLevel topLevel)
                    return topLevel;
            }
            return null;
        }

        private void AutoBuildToggle_OnClick(object? sender, RoutedEventArgs e)
        {
            MainWindowLauncherViewModel.ContextMainWindow?.OnAutoBuildToggle(sender, e);
        }

        private void GetDLCButton_OnClick(object? sender, RoutedEventArgs e)
        {
            MainWindowLauncherViewModel.ContextMainWindow?.OnGetDLCButtonClick(sender, e);
        }

        private void BuildButton_OnClick(object? sender, RoutedEventArgs e)
        {
            HorizontalSearchMenuButton.IsDropDownOpen = false;
            MainWindowLauncherViewModel.ContextMainWindow?.OnBuildButtonClick(sender, e);
        }

        private void BuildBackups_OnClick(object? sender, RoutedEventArgs e)
        {
            MainWindowLauncherViewModel.ContextMainWindow?.OnCreateBackup(sender, e);
        }

        private void RestoreBackups_OnClick(object? sender, RoutedEventArgs e)
        {
            MainWindowLauncherViewModel.ContextMainWindow?.OnBackupRestore(sender, e);
        }
    }
}
