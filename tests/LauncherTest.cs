/*
 * Base class for the UI tests. The assembly attributes make the headless xUnit runner build the
 * real App from BuildAvaloniaApp here and run tests one at a time. That matters because
 * environment variables and static fields are shared by the whole process. Each test instance gets
 * a temporary Home, points the application-data folder at it and clears the main window's static
 * activation handlers; Dispose deletes Home again.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Interactivity;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.ViewModels.Windows;
using VSPaintMVVM.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(VSPaintMVVM.Tests.LauncherTest))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VSPaintMVVM.Tests;

/// <summary>
/// Runs the real App headless, each test with a data folder of its own.
/// </summary>
public class LauncherTest : IDisposable
{
    protected readonly string Home = Directory.CreateTempSubdirectory().FullName;

    public LauncherTest()
    {
        // On Unix, .NET takes the application-data folder from this variable, so the view model's
        // data folder becomes Home/VSPaint, the same path Data builds.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
        // As in a fresh run of the program, no earlier main window listens for activation.
        foreach (var name in new[] { "OnWindowFocused", "OnWindowDefocused" })
            typeof(MainWindowLauncherViewModel).GetField(name, BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    /// <summary>
    /// For example, Data("Presets", "Alpha", "a.txt") gives Home/VSPaint/Presets/Alpha/a.txt.
    /// </summary>
    protected string Data(params string[] parts) => Path.Combine([Home, "VSPaint", .. parts]);

    /// <summary>
    /// Each file's text is its own relative path; with no files, nothing is created, not even the
    /// preset folder.
    /// </summary>
    protected void Preset(string name, params string[] files)
    {
        foreach (var file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Data("Presets", name, file))!);
            File.WriteAllText(Data("Presets", name, file), file);
        }
    }

    /// <summary>
    /// A later start: the first launch was initialized by an earlier run.
    /// </summary>
    protected static void FinishFirstLaunch() => new MainWindowViewModel().FirstLaunchInitialization();

    protected static (MainWindow Window, MainWindowViewModel Context) OpenMainWindow()
    {
        var context = new MainWindowViewModel();
        // The context is set before Show, so the window binds to it from its first showing.
        var window = new MainWindow { DataContext = context };
        window.Show();
        return (window, context);
    }

    /// <summary>
    /// Raises the routed click directly, using MenuItem's own click event for menu items, so no
    /// pointer input is needed.
    /// </summary>
    protected static void Click(Interactive control) => control.RaiseEvent(new RoutedEventArgs(
        control is Avalonia.Controls.MenuItem ? Avalonia.Controls.MenuItem.ClickEvent : Avalonia.Controls.Button.ClickEvent));

    protected static async Task Until(Func<bool> condition)
    {
        // At most 400 polls 25 ms apart, about ten seconds; the final assert fails the test if the
        // condition never held.
        for (var i = 0; i < 400 && !condition(); i++)
            await Task.Delay(25);
        Assert.True(condition());
    }

    /// <summary>
    /// Serves one DLC zip, whose top folders are the given presets, on 127.0.0.1.
    /// </summary>
    protected static string ServeDlc(params string[] presets)
    {
        var package = new MemoryStream();
        // leaveOpen keeps the stream usable after the archive is disposed, which writes the zip's
        // closing records; each preset gets a preset.txt holding its name.
        using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
            foreach (var preset in presets)
                using (var writer = new StreamWriter(zip.CreateEntry($"{preset}/preset.txt").Open()))
                    writer.Write(preset);

        // Port 0 asks the system for a free port, which is released again so HttpListener can bind
        // it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // Answers exactly one request with the zip, whatever path is asked for, then stops
        // listening.
        _ = Task.Run(async () =>
        {
            var request = await listener.GetContextAsync();
            await request.Response.OutputStream.WriteAsync(package.ToArray());
            request.Response.Close();
            listener.Stop();
        });
        return $"http://127.0.0.1:{port}/dlc.zip";
    }

    public void Dispose()
    {
        // Clears the DLC address a test may have set; the next test's constructor sets
        // XDG_CONFIG_HOME afresh.
        Environment.SetEnvironmentVariable("VSPAINT_DLC_URL", null);
        Directory.Delete(Home, true);
    }
}
