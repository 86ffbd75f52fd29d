/*
 * Removes every DataAnnotations validator from Avalonia's global binding plugin list, so data
 * annotation attributes no longer produce binding validation errors.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using System.Linq;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.Views;

namespace VSPaintMVVM;

public partial class App : Application
{
    private void DisableAvaloniaDataAnnotationValidation()
    {
        // Get an array of plugins to remove
        var dataValidationPluginsToRemove =
            BindingPlugins.DataValidators.OfType<DataAnnotationsValidationPlugin>().ToArray();

        // remove each entry found
        foreach (var plugin in dataValidationPluginsToRemove)
        {
            // Items are removed while looping over an array copy, because removing them while
            // enumerating DataValidators itself would change the collection mid-iteration.
            BindingPlugins.DataValidators.Remove(plugin);
        }
    }
}
