/*
 * Keeps the launcher's presets, which are the subfolders of Presets/, and acts on them from the
 * window's buttons. LoadPresets rereads that folder, and each action that changes it calls
 * LoadPresets again, so Presets, FilteredPresets and PresetListEnabled follow the disk. Selecting
 * a preset while auto build is on copies it into Build/ through OnSelectedPresetChanged. Get DLC
 * downloads on a worker thread, then hands reloading, the status and the one-time first-launch
 * setup to the UI thread. Whether this is a first start is read once, from the marker file, when
 * the view model is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Avalonia.Interactivity;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using VSPaintMVVM.ViewModels.Parts;
using VSPaintMVVM.ViewModels.Windows;
using VSPaintMVVM.Views.Parts.Body.Content.HSearchTab;

namespace VSPaintMVVM.ViewModels
{
    /// <summary>
    /// The launcher's main window: presets, build, auto build, backups and Get DLC, all kept in the
    /// data folder VSPaint under the user's application-data folder.
    /// </summary>
    public partial class MainWindowViewModel : MainWindowLauncherViewModel
    {
        private const string DefaultDlcUrl = "https://vspaint.example/dlc.zip";
        /// <summary>
        /// Fixed at construction from the marker file's absence; writing the marker later does not
        /// change it for this instance.
        /// </summary>
        private readonly bool _firstStart;
        /// <summary>
        /// Toggled only by OnAutoBuildToggle; while true, each non-null preset selection rebuilds.
        /// </summary>
        private bool _autoBuild;

        /// <summary>
        /// Assigned only in LoadPresets, always as a whole new list, so the generated setter's
        /// notifications also refresh the dependent properties.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PresetListEnabled), nameof(FilteredPresets))]
        private IReadOnlyList<string> _presets = [];

        /// <summary>
        /// The folder name of a preset under Presets/, or null; its change hook may start a build.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ContentFiles))]
        private string? _selectedPreset;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(FilteredPresets))]
        private string _searchText = "";

        [ObservableProperty]
        private bool _isPresetDropDownOpen;

        [ObservableProperty]
        private bool _isContentListVisible;

        [ObservableProperty]
        private bool _isWelcomeWindowVisible;

        [ObservableProperty]
        private double _cardWidth = 160;

        [ObservableProperty]
        private double _cardHeight = 120;

        public MainWindowViewModel()
        {
            // Passes this instance down so Body's Content part can reach the main view model.
            Body = new BodyViewModel(this);
            // DataFolder's initializer has already run, so FirstLaunchMark resolves here; a
            // missing marker means a first start.
            _firstStart = !File.Exists(FirstLaunchMark);
            IsWelcomeWindowVisible = _firstStart;
            // Presets must be loaded before the next line, which reads PresetListEnabled from
            // them.
            LoadPresets();
            // On a first start with presets already there, the intro's OK shows them.
            IsPresetDropDownOpen = _firstStart && PresetListEnabled;
        }

        /// <summary>
        /// DoNotVerify returns the path even when the application-data folder does not exist yet;
        /// the folders are created later by the actions that need them.
        /// </summary>
        public string DataFolder { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "VSPaint");

        private string PresetsFolder => Path.Combine(DataFolder, "Presets");
        private string BuildFolder => Path.Combine(DataFolder, "Build");
        private string BackupsFolder => Path.Combine(DataFolder, "Backups");
        private string FirstLaunchMark => Path.Combine(DataFolder, "FirstLaunch.done");

        public BodyViewModel Body { get; }
        public FooterViewModel Footer { get; } = new();

        public bool PresetListEnabled => Presets.Count > 0;

        /// <summary>
        /// Case-insensitive substring match in Presets' order; an empty SearchText keeps every
        /// preset, and "alp" keeps Alpha and Alpine but not Beta.
        /// </summary>
        public IEnumerable<string> FilteredPresets =>
            Presets.Where(preset => preset.Contains(SearchText, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The selected preset's files, relative to the preset's folder.
        /// </summary>
        public IEnumerable<string> ContentFiles => SelectedPreset is null ? [] : PresetFiles(SelectedPreset);

        /// <summary>
        /// Set by BackgroundUpgradeProcesses just before it runs the first-launch setup, so another
        /// download on a first start does not run it again.
        /// </summary>
        public bool FirstLaunchInitializationOccured { get; set; }

        /// <summary>
        /// The main window hands its search view over once it knows this view model.
        /// </summary>
        public HorizontalSearchDLCView HorizontalSearchDLCView { get; set; } = null!;

        /// <summary>
        /// While the preset drop-down or the content list is open, the action that closes it.
        /// </summary>
        public Action? EscapeFunc =>
            IsPresetDropDownOpen ? () => IsPresetDropDownOpen = false
            : IsContentListVisible ? () => IsContentListVisible = false
            : null;

        /// <summary>
        /// Lists every file below the preset folder, subfolders included, relative to it, so
        /// Presets/Alpha/sub/b.txt becomes sub/b.txt; Directory.GetFiles throws if the folder is
        /// missing.
        /// </summary>
        private IEnumerable<string> PresetFiles(string preset)
        {
            var folder = Path.Combine(PresetsFolder, preset);
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(file => Path.GetRelativePath(folder, file));
        }

        private void LoadPresets()
        {
            // The selection is saved before Presets is replaced so it can be kept when that preset
            // still exists.
            var selected = SelectedPreset;
            // Each preset is a direct subfolder's name, sorted; a missing Presets folder gives an
            // empty list rather than an exception.
            Presets = Directory.Exists(PresetsFolder)
                ? Directory.GetDirectories(PresetsFolder).Select(dir => Path.GetFileName(dir)).Order().ToList()
                : [];
            // A preset that vanished, or no earlier selection, leaves null, and a null selection
            // never triggers a build.
            SelectedPreset = Presets.Contains(selected) ? selected : null;
        }

        partial void OnSelectedPresetChanged(string? value)
        {
            // Runs after the generated setter stores a changed value, so Build reads the new
            // SelectedPreset.
            if (_autoBuild && value is not null)
                Build();
        }

        public void OnBuildButtonClick(object? sender, RoutedEventArgs e) => Build();

        /// <summary>
        /// Copies the selected preset's files, subfolders kept, into Build/, emptied first.
        /// </summary>
        private void Build()
        {
            if (SelectedPreset is null)
            {
                Footer.Status = "No preset selected: nothing was built.";
                return;
            }

            // Emptying Build/ first removes files left by an earlier preset, such as a.txt after
            // switching to Beta.
            if (Directory.Exists(BuildFolder))
                Directory.Delete(BuildFolder, true);
            Directory.CreateDirectory(BuildFolder);
            // Listed once so the copy loop and the count in the status use the same files.
            var files = PresetFiles(SelectedPreset).ToList();
            foreach (var file in files)
            {
                var target = Path.Combine(BuildFolder, file);
                // File.Copy does not create folders, so each file's parent, such as Build/sub for
                // sub/b.txt, is made first.
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                File.Copy(Path.Combine(PresetsFolder, SelectedPreset, file), target);
            }
            Footer.Status = $"Built {files.Count} files from {SelectedPreset}.";
        }

        public void OnAutoBuildToggle(object? sender, RoutedEventArgs e)
        {
            // Turning off only stops future builds; Build/ keeps its last contents.
            _autoBuild = !_autoBuild;
            if (!_autoBuild)
            {
                Footer.Status = "Auto build off.";
                return;
            }
            // Build sets its own status first, so the result reads like "Auto build on. Built 1
            // files from Alpha." or carries the no-preset message after the prefix.
            Build();
            Footer.Status = "Auto build on. " + Footer.Status;
        }

        /// <summary>
        /// Zips Presets/ into Backups/Presets-yyyyMMdd-HHmmss.zip.
        /// </summary>
        public void OnCreateBackup(object? sender, RoutedEventArgs e)
        {
            // Made first so zipping works on a fresh data folder, giving an empty archive when
            // there are no presets.
            Directory.CreateDirectory(PresetsFolder);
            Directory.CreateDirectory(BackupsFolder);
            // The fixed-width timestamp makes names sort in time order, which OnBackupRestore
            // relies on; two backups in the same second share a name, and CreateFromDirectory
            // throws when the file already exists.
            var name = $"Presets-{DateTime.Now:yyyyMMdd-HHmmss}.zip";
            ZipFile.CreateFromDirectory(PresetsFolder, Path.Combine(BackupsFolder, name));
            Footer.Status = $"Backup created: {name}.";
        }

        /// <summary>
        /// The newest backup replaces Presets/.
        /// </summary>
        public void OnBackupRestore(object? sender, RoutedEventArgs e)
        {
            // Max over the names picks the newest because of their fixed-width timestamps; an
            // empty or missing Backups folder gives null.
            var newest = Directory.Exists(BackupsFolder) ? Directory.GetFiles(BackupsFolder, "Presets-*.zip").Max() : null;
            if (newest is null)
            {
                Footer.Status = "No backup to restore.";
                return;
            }

            // Presets/ is removed entirely, so presets added since that backup are gone after
            // restoring.
            if (Directory.Exists(PresetsFolder))
                Directory.Delete(PresetsFolder, true);
            ZipFile.ExtractToDirectory(newest, PresetsFolder);
            // Rereads the restored folders; the selection survives only if that preset is in the
            // backup.
            LoadPresets();
            Footer.Status = $"Restored {Path.GetFileName(newest)}.";
        }

        public void OnGetDLCButtonClick(object? sender, RoutedEventArgs e)
        {
            // Runs the download off the UI thread; the task is not awaited, so the handler returns
            // at once.
            Task.Run(BackgroundUpgradeProcesses);
        }

        /// <summary>
        /// Downloads the DLC package, a zip whose top folders are presets, into Presets/. On the first
        /// start it then runs the first-launch initialization once.
        /// </summary>
        public async Task BackgroundUpgradeProcesses()
        {
            string status;
            try
            {
                using var client = new HttpClient();
                // VSPAINT_DLC_URL, when set, replaces the built-in package address.
                var package = await client.GetByteArrayAsync(Environment.GetEnvironmentVariable("VSPAINT_DLC_URL") ?? DefaultDlcUrl);
                using var zip = new ZipArchive(new MemoryStream(package));
                // Overwrites files that already exist and leaves other presets in place.
                zip.ExtractToDirectory(PresetsFolder, true);
                // Counts distinct first path segments, so entries Dlc1/preset.txt and
                // Dlc2/preset.txt give 2.
                var count = zip.Entries.Select(entry => entry.FullName.Split('/')[0]).Distinct().Count();
                status = $"Got {count} DLC presets.";
            }
            catch (Exception ex)
            {
                // Any failure, in download or extraction, becomes the status, and the UI step
                // below still runs.
                status = "DLC download failed: " + ex.Message;
            }

            // Presets, the footer and the welcome flag are bound to the UI, so these changes are
            // posted to the UI thread.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                LoadPresets();
                Footer.Status = status;
                // The setup runs only on a first start and only once, whether or not the download
                // succeeded.
                if (!_firstStart || FirstLaunchInitializationOccured)
                    return;
                FirstLaunchInitializationOccured = true;
                FirstLaunchInitialization();
            });
        }

        /// <summary>
        /// Creates the data folder and its subfolders, marks the first launch as done and hides the
        /// intro window.
        /// </summary>
        public void FirstLaunchInitialization()
        {
            // Creating the three subfolders creates the data folder itself as well.
            Directory.CreateDirectory(PresetsFolder);
            Directory.CreateDirectory(BuildFolder);
            Directory.CreateDirectory(BackupsFolder);
            // The constructor checks only that the marker exists; its content is a round-trip
            // timestamp.
            File.WriteAllText(FirstLaunchMark, DateTime.Now.ToString("O"));
            // Picks up presets already on disk, such as those a download has just extracted.
            LoadPresets();
            IsWelcomeWindowVisible = false;
        }
    }
}
