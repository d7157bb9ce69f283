/*
 * Runs the installer dialog. The constructor builds the per-app showcase. When the view loads, it
 * parses the EULA, sets the install folder and then either checks the website for a newer release
 * or applies the preview settings. State moves from ReadyToInstall to Installing to Installed, and
 * each change re-raises every flag that depends on it and re-centres the window passed to
 * SetMainWindow. OnInstall runs the install on a worker task and feeds ProgressSource events into
 * the percent text and the taskbar bar. It then writes the consent file, or on failure shows a
 * message chosen from the exception chain.
 */
using GalaSoft.MvvmLight;
using NeatView.Views;
using Squirrel;
using Squirrel.SimpleSplat;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Squirrel.Update;
using System.Windows.Shell;
using System.Windows.Input;
using NeatView.ViewModels;
using NeatView.Misc;
using System.Net.Http;
using System.Windows;
using Update.Localization;
using System.Windows.Media;

namespace Update.ViewModels
{
    class InstallationDialogViewModel : DialogViewModel<Views.InstallationDialog>
    {
        /// <summary>
        /// Does the actual install. It is called only from OnInstall, with _progressSource and
        /// _sourcePath.
        /// </summary>
        readonly Program _mainApp;
        readonly string _sourcePath;
        /// <summary>
        /// Null for a real install. IsPreview and every preview branch test this field.
        /// </summary>
        readonly PreviewOptions _preview;
        /// <summary>
        /// Subscribed once in the constructor, so each Progress event raised during
        /// _mainApp.Install reaches OnProgressChanged.
        /// </summary>
        readonly ProgressSource _progressSource;
        double _progress;
        /// <summary>
        /// Created in OnLoaded only when the dialog has a parent Window. While it stays null,
        /// OnProgressChanged skips the taskbar update.
        /// </summary>
        TaskbarItemInfo _taskbarItemInfo;
        bool _termsAndConditionsAccepted;
        bool _errorReportsConsent;
        InstallationState _state;
        string _percentText;
        string _installationFolder;
        /// <summary>
        /// Set by CheckForUpdateAsync or ApplyPreview. While it is null, OnDownloadLatest reaches
        /// OpenLink, which does nothing for an empty URL.
        /// </summary>
        string _updateDownloadUrl;

        /// <summary>
        /// Only RecenterScreen reads this. Until SetMainWindow runs it is null, the re-centring
        /// throws, and that exception is swallowed.
        /// </summary>
        Dialog _mainDlg;

        /// <summary>
        /// These start as empty arrays rather than null, so the Has* and Show* counts work before
        /// BuildShowcase finishes and after its failure path.
        /// </summary>
        public IReadOnlyList<FeatureItem> Features { get; private set; } = new FeatureItem[0];
        public IReadOnlyList<AppLinkItem> Family { get; private set; } = new AppLinkItem[0];
        public IReadOnlyList<AppLinkItem> Promo { get; private set; } = new AppLinkItem[0];
        public IReadOnlyList<EulaBlock> EulaBlocks { get; private set; } = new EulaBlock[0];

        public InstallationDialogViewModel(Program mainApp, string sourcePath, PreviewOptions preview = null)
        {
            this._mainApp = mainApp;
            this._sourcePath = sourcePath;
            this._preview = preview;
            this._progressSource = new ProgressSource();
            this._progressSource.Progress += OnProgressChanged;

            // Eager, not in OnLoaded: the cards are flat data, and the header and footer
            // bind the family product list the instant the dialog appears.
            BuildShowcase();
        }

        // True when running under the hidden --preview-* window: no install, no
        // telemetry, and the dialog stays open with the requested installation state.
        public bool IsPreview
        {
            get
            {
                return _preview != null;
            }
        }

        public ICommand InstallCommand
        {
            get
            {
                // Each get builds a new command. CanExecute reads TermsAndConditionsAccepted,
                // whose setter asks WPF to re-query it.
                return new DelegateCommand(OnInstall, () => TermsAndConditionsAccepted);
            }
        }

        public ICommand LaunchCommand
        {
            get
            {
                return new DelegateCommand(OnLaunch);
            }
        }

        public ICommand DownloadLatestCommand
        {
            get
            {
                // Opens the newer release's download link in the browser.
                return new DelegateCommand(OnDownloadLatest);
            }
        }

        public ICommand OpenLinkCommand
        {
            get
            {
                // The command parameter goes straight to OpenLink as the URL.
                return new DelegateCommand<string>(OpenLink);
            }
        }

        public string CurrentVersion
        {
            get
            {
                // The "Installed version x.x.x" hint, hidden when no version is known.
                return string.IsNullOrEmpty(AppResources.Version)
                    ? null
                    : InstallerLoc.L("Installer.Version", AppResources.Version);
            }
        }

        bool _isUpdateAvailable;
        public bool IsUpdateAvailable
        {
            get
            {
                return _isUpdateAvailable;
            }

            private set
            {
                // Equality guard: PropertyChanged is raised only for a real change. The other
                // setters below follow the same pattern.
                if (value == _isUpdateAvailable)
                    return;

                _isUpdateAvailable = value;
                RaisePropertyChanged("IsUpdateAvailable");
            }
        }

        string _updateText;
        public string UpdateText
        {
            get
            {
                return _updateText;
            }

            private set
            {
                if (value == _updateText)
                    return;

                _updateText = value;
                RaisePropertyChanged("UpdateText");
            }
        }

        public bool IsReadyToInstall
        {
            get
            {
                return _state == InstallationState.ReadyToInstall;
            }
        }

        public bool IsInstalling
        {
            get
            {
                return _state == InstallationState.Installing;
            }
        }

        public bool IsInstalled
        {
            get
            {
                return _state == InstallationState.Installed;
            }
        }

        public bool ShowBlock
        {
            get
            {
                // True while installing and once installed, or in any state other than
                // ReadyToInstall.
                return _state != InstallationState.ReadyToInstall;
            }
        }

        // Lead-in above the promos during install. Kept out of the ReadyToInstall card,
        // which already carries a heading.
        public bool ShowPromoLead
        {
            get
            {
                return HasPromo && IsInstalling;
            }
        }

        // The family tiles are shown on the post-install card.
        public bool ShowFamily
        {
            get
            {
                return HasFamily && IsInstalled;
            }
        }

        public override string Title
        {
            get
            {
                // DisplayNameOf returns the raw app name when the name is not in its table.
                return InstallerLoc.L("Installer.Title", Showcase.DisplayNameOf(AppResources.AppName));
            }
        }

        public string Headline
        {
            get
            {
                // Names the app being installed, e.g. "<app> is ready".
                return InstallerLoc.L("Showcase.Ready", Showcase.DisplayNameOf(AppResources.AppName));
            }
        }

        public string Tagline { get; private set; }

        public string WorksWithText { get; private set; }

        public bool HasWorksWith
        {
            get
            {
                return !string.IsNullOrEmpty(WorksWithText);
            }
        }

        public bool HasFeatures
        {
            get
            {
                return Features.Count > 0;
            }
        }

        public string FamilyLead { get; private set; }

        public bool HasFamily
        {
            get
            {
                return Family.Count > 0;
            }
        }

        public string ByTeamText { get; private set; }

        public string ByTeamUrl { get; private set; }

        public bool HasByTeam
        {
            get
            {
                return !string.IsNullOrEmpty(ByTeamText);
            }
        }

        public bool HasPromo
        {
            get
            {
                return Promo.Count > 0;
            }
        }

        // The dialog carries the per-app pitch: tagline, "Works with" line, features,
        // the sibling apps, the by-the-team line and the promo apps. Strings live under
        // the "Showcase." resource-key prefix; on any failure the showcase stays empty.
        void BuildShowcase()
        {
            try
            {
                string app = AppResources.AppName;
                var cfg = Showcase.For(app);

                // A null key leaves the text null, which hides the line, instead of looking up a
                // missing key.
                Tagline = cfg.TaglineKey == null ? null : InstallerLoc.L(cfg.TaglineKey);
                // The number formatted in is the count of services the text does not name. For the
                // two full cards that is 24 − 5 = 19. The promo card has no WorksWithKey, so
                // nothing is formatted.
                WorksWithText = cfg.WorksWithKey == null
                    ? null
                    : InstallerLoc.L(cfg.WorksWithKey, Showcase.ServiceCount - cfg.NamedServices);

                // Application.Current can be null, and TryFindResource returns null for a missing
                // key, so Icon may be null.
                Features = cfg.Features.Select(f => new FeatureItem
                {
                    Icon = Application.Current?.TryFindResource(f.IconKey),
                    Title = InstallerLoc.L(f.TitleKey),
                    Body = InstallerLoc.L(f.BodyKey),
                }).ToList();

                FamilyLead = InstallerLoc.L("Showcase.Family.Lead");
                // Every link carries the installing app's name as its referral source, through
                // Showcase.LinkFor.
                Family = cfg.Family.Select(a => new AppLinkItem
                {
                    Name = a.DisplayName,
                    Url = Showcase.LinkFor(a.Site, app),
                }).ToList();

                if (cfg.ByTeamKey != null)
                {
                    ByTeamText = InstallerLoc.L(cfg.ByTeamKey);
                    // If the team app has no site, SiteOf returns null and LinkFor then returns
                    // null too.
                    ByTeamUrl = Showcase.LinkFor(Showcase.SiteOf(cfg.ByTeamApp), app);
                }

                Promo = cfg.Promo.Select(a => new AppLinkItem
                {
                    Icon = AppResources.AppIconFor(a.AppName, 64),
                    Name = a.DisplayName,
                    Tagline = a.TaglineKey == null ? null : InstallerLoc.L(a.TaglineKey),
                    Host = Showcase.HostOf(a.Site),
                    Url = Showcase.LinkFor(a.Site, app),
                }).ToList();
            }
            catch
            {
                // Clears the lists and lines that have Has* flags. Tagline, FamilyLead and
                // ByTeamUrl keep any value set before the failure, but HasByTeam reads only
                // ByTeamText, so the by-team line still hides.
                WorksWithText = null;
                Features = new FeatureItem[0];
                Family = new AppLinkItem[0];
                Promo = new AppLinkItem[0];
                ByTeamText = null;
            }
        }

        // Only apps that ask for crash/error reports show the consent checkbox. The
        // checkbox value is persisted into install-choices.json after installation.
        public bool ShowConsent
        {
            get
            {
                return AppResources.AsksForErrorReports;
            }
        }

        public string ConsentText
        {
            get
            {
                return InstallerLoc.L("Installer.Consent", Showcase.DisplayNameOf(AppResources.AppName));
            }
        }

        public bool ErrorReportsConsent
        {
            get
            {
                return _errorReportsConsent;
            }
            set
            {
                if (value == _errorReportsConsent)
                    return;

                _errorReportsConsent = value;
                RaisePropertyChanged("ErrorReportsConsent");
            }
        }

        public bool TermsAndConditionsAccepted
        {
            get
            {
                return _termsAndConditionsAccepted;
            }
            set
            {
                if (value == _termsAndConditionsAccepted)
                    return;

                _termsAndConditionsAccepted = value;
                RaisePropertyChanged("TermsAndConditionsAccepted");
                // Makes WPF re-evaluate InstallCommand's CanExecute, so the Install button becomes
                // enabled or disabled as soon as the box changes.
                GuiUtils.Invoke(CommandManager.InvalidateRequerySuggested, true);
            }
        }

        public double Progress
        {
            get
            {
                return _progress;
            }
            private set
            {
                // Equals is used for the double comparison, so a repeated value, even NaN, raises
                // nothing.
                if (value.Equals(this._progress))
                    return;

                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public InstallationState State
        {
            get
            {
                return this._state;
            }
            private set
            {
                if (value == this._state)
                    return;

                this._state = value;
                RaisePropertyChanged("State");
                // The derived flags have no setters, so each one that reads _state, including
                // PromoMargin, is raised here. A new state-dependent property must be added to
                // this list or its binding goes stale.
                RaisePropertyChanged(() => this.IsInstalling);
                RaisePropertyChanged(() => this.IsReadyToInstall);
                RaisePropertyChanged(() => this.IsInstalled);
                RaisePropertyChanged(() =>this.ShowBlock);
                RaisePropertyChanged(() => this.ShowPromoLead);
                RaisePropertyChanged(() => this.ShowFamily);
                RaisePropertyChanged(() =>this.PromoMargin);
                // Fire-and-forget: the setter returns before the window moves.
                RecenterScreen();
            }
        }

        async void RecenterScreen()
        {
            try
            {
                await Task.Delay(10);
                // Centres on the primary screen. For example, a screen 1920 wide and a dialog 800
                // wide give Left = (1920 − 800) / 2 = 560.
                _mainDlg.Left = (SystemParameters.PrimaryScreenWidth - _mainDlg.Width) / 2;
                _mainDlg.Top = (SystemParameters.PrimaryScreenHeight - _mainDlg.Height) / 2;
            }
            catch (Exception)
            {

            }
        }

        public string InstallingText
        {
            get
            {
                return InstallerLoc.L("Installer.InstallingApp", Showcase.DisplayNameOf(AppResources.AppName));
            }
        }

        public string PercentText
        {
            get
            {
                return _percentText;
            }
            private set
            {
                if (value == _percentText)
                    return;

                _percentText = value;
                RaisePropertyChanged("PercentText");
            }
        }

        public Thickness PromoMargin
        {
            get
            {
                // The promos sit 10 px below the content while installing and 22 px below it
                // otherwise.
                return new Thickness(0, IsInstalling ? 10 : 22, 0, 0);
            }
        }

        public string InstallationFolder
        {
            get
            {
                return _installationFolder;
            }
            private set
            {
                if (value == _installationFolder)
                    return;

                _installationFolder = value;
                RaisePropertyChanged("InstallationFolder");
                // InstallsToText is built from the folder, so its binding is refreshed together
                // with the folder's.
                RaisePropertyChanged(() => this.InstallsToText);
            }
        }

        // The "Installing to:" line for the showcase header. Installs always run for the
        // current user, so the copy states the folder instead of offering a choice.
        public string InstallsToText
        {
            get
            {
                return InstallerLoc.L("Installer.InstallsTo", InstallationFolder);
            }
        }

        public ICommand ShowInstallationFolderInfoCommand
        {
            get
            {
                return new DelegateCommand(OnShowInstallationFolderInfo);
            }
        }

        public string LaunchButtonText
        {
            get
            {
                return InstallerLoc.L("Installer.Launch", Showcase.DisplayNameOf(AppResources.AppName));
            }
        }

        protected override Task OnLoaded()
        {
            // FindParent can find no Window. In that case _taskbarItemInfo stays null and progress
            // is shown only in the dialog.
            var parentWindow = GuiUtils.FindParent<Window>(Dialog);
            if (parentWindow != null)
                parentWindow.TaskbarItemInfo = _taskbarItemInfo = new TaskbarItemInfo();

            // Load default TOS
            EulaBlocks = EulaDocument.Parse(GetDefaultTosContent());
            // EulaBlocks has only a private auto-property setter, so the change has to be
            // announced by hand. A missing or non-string "Eula" resource gives null, which Parse
            // turns into an empty list.
            RaisePropertyChanged(() => EulaBlocks);

            // This is the per-user local app data folder plus the app name. OnLaunch looks for
            // "<AppName>.exe" directly inside it.
            InstallationFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppResources.AppName);
            // CurrentVersion has no backing field, so its binding is refreshed explicitly.
            RaisePropertyChanged(() => this.CurrentVersion);

            if (IsPreview)
            {
                ApplyPreview();
            }
            else
            {
                // Not awaited, so OnLoaded returns while the request runs. CheckForUpdateAsync
                // catches its own exceptions.
                CheckForUpdateAsync();
            }

            return base.OnLoaded();
        }

        // Asks the website whether a newer release than the one being installed exists
        // and, if so, shows the update line. Best effort with a short timeout.
        async Task CheckForUpdateAsync()
        {
            try
            {
                string root = AppResources.WebsiteUrl;
                string current = AppResources.Version;
                if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(current))
                    return;

                // ORs TLS 1.2 into the process-wide protocol set, keeping the protocols already
                // enabled. The setting affects every later connection in the process.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                string json;
                // A reply slower than 5 seconds throws and ends in the catch below, leaving the
                // update line hidden.
                using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    // For example, version 1.2.3 asks for root +
                    // "/Service/InstallerUpdate?current=1.2.3". EscapeDataString protects
                    // characters in the version that are special in a query.
                    string url = root + "/Service/InstallerUpdate?current="
                               + Uri.EscapeDataString(current);
                    json = await http.GetStringAsync(url);
                }

                // Nothing is shown unless the reply says updateAvailable is true and names a
                // non-empty download URL.
                if (!TryParseUpdate(json, out string latest, out string downloadUrl))
                    return;

                _updateDownloadUrl = downloadUrl;
                // The version-specific text is used only when the reply named a latest version.
                UpdateText = string.IsNullOrEmpty(latest)
                    ? InstallerLoc.L("Installer.UpdateAvailable")
                    : InstallerLoc.L("Installer.UpdateAvailableVersion", latest);
                IsUpdateAvailable = true;
            }
            catch
            {
                // Offline, timed out or an older site build — the normal installer still
                // works; the update link just stays hidden.
            }
        }

        // Minimal parse of the compact /Service/InstallerUpdate object, e.g.
        // {"current":"2026.7.304","latest":"2026.9.302","updateAvailable":true,"downloadUrl":"https://…"}
        static bool TryParseUpdate(string json, out string latest, out string downloadUrl)
        {
            latest = null;
            downloadUrl = null;
            if (string.IsNullOrEmpty(json))
                return false;
            // A case-insensitive search for the flag set to true anywhere in the text. A false or
            // missing flag returns false at once.
            if (!Regex.IsMatch(json, "\"updateAvailable\"\\s*:\\s*true", RegexOptions.IgnoreCase))
                return false;

            // Captures everything between the quotes. No JSON escapes are decoded except "\/" in
            // the URL below.
            Match m = Regex.Match(json, "\"latest\"\\s*:\\s*\"([^\"]*)\"");
            if (m.Success)
                latest = m.Groups[1].Value;

            m = Regex.Match(json, "\"downloadUrl\"\\s*:\\s*\"([^\"]*)\"");
            if (m.Success)
                downloadUrl = m.Groups[1].Value.Replace("\\/", "/");
            // The latest version is optional, but success needs a download URL.
            return !string.IsNullOrEmpty(downloadUrl);
        }

        void OnDownloadLatest()
        {
            OpenLink(_updateDownloadUrl);
        }

        static void OpenLink(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                    System.Diagnostics.Process.Start(url);
            }
            catch
            {
                // No default browser or a blocked launch — the dialog stays usable.
            }
        }

        void ApplyPreview()
        {
            // Preview drives the mocked-update line through the same properties a real
            // update reply uses (UpdateText + IsUpdateAvailable).
            if (_preview.FakeUpdate)
            {
                // In preview the update link opens the website root.
                _updateDownloadUrl = AppResources.WebsiteUrl;
                UpdateText = InstallerLoc.L("Installer.UpdateAvailableVersion", "2099.1.1");
                IsUpdateAvailable = true;
            }

            switch (_preview.State)
            {
                case InstallationState.Installing:
                    State = InstallationState.Installing;
                    // A fixed 42 % gives the preview a partly filled bar and visible percent text.
                    OnProgressChanged(this, 42);
                    break;
                case InstallationState.Installed:
                    State = InstallationState.Installed;
                    break;
                default:
                    // ReadyToInstall, and any other requested state, leaves State unchanged and
                    // pre-ticks the terms, so the Install button shows as enabled.
                    TermsAndConditionsAccepted = true;
                    break;
            }
        }

        void OnProgressChanged(object sender, int p)
        {
            try
            {
                // Progress keeps the raw 0–100 value. The percent text changes only above 0, so at
                // 0 it keeps its earlier value, which starts as null.
                Progress = p;
                if (p > 0)
                    PercentText = InstallerLoc.L("Installer.Percent", p);

                if (_taskbarItemInfo != null)
                {
                    // Install runs inside Task.Run, so these events can arrive off the UI thread.
                    // The taskbar takes a 0–1 fraction: 42 becomes 0.42.
                    GuiUtils.Invoke(() =>
                    {
                        _taskbarItemInfo.ProgressValue = (p / 100.0);
                        _taskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                    }, true);
                }
            }
            catch (Exception)
            {

            }
        }

        async void OnInstall()
        {
            try
            {
                // The card switches to Installing before any await, so the user sees it at once.
                State = InstallationState.Installing;
                if (IsPreview)
                {
                    // Walk the progress bar with plausible pacing so the preview
                    // exercises the percent text and the progress fill.
                    for (int p = 0; p <= 100; p += 4)
                    {
                        OnProgressChanged(this, p);
                        await Task.Delay(80);
                    }
                }
                else
                {
                    await Task.Run(() => _mainApp.Install(false, _progressSource, _sourcePath));

                    // Runs only after a successful install and only when the checkbox was shown.
                    // Write logs its own failures instead of throwing, so it cannot fail the
                    // install.
                    if (ShowConsent)
                        new InstallChoices().Write(InstallationFolder, ErrorReportsConsent, AppResources.Version);
                }
                // Reached only when the install and consent steps raised nothing. Any exception
                // skips to the catch, which reports the error and closes the dialog with false.
                State = InstallationState.Installed;
            }
            catch (Exception ex)
            {
                // A classified message where we recognise the failure (locked-down
                // machines) instead of a bare stack trace.
                await Dialog.SubDialogOverlay.ShowDialog(DialogsUtil.Error(BuildFailureMessage(ex), "InstallationDialogViewModel", "OnInstall"));
                CloseDialog(false);
            }
        }

        /// <summary>
        /// Walks the chain from the outermost exception inward, and the first recognised cause
        /// wins. For example, an exception whose inner exception has HResult 0x80070020 gives the
        /// Sharing message.
        /// </summary>
        static string BuildFailureMessage(Exception ex)
        {
            // Squirrel wraps the real cause, so match anywhere in the chain.
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is InstallationInUseException)
                    return InstallerLoc.L("Installer.Error.InUse", AppResources.AppName);

                // HResult is a signed int. The unchecked cast lets it be compared with the hex
                // constants: −2147024864 becomes 0x80070020.
                uint code = unchecked((uint)e.HResult);
                if (code == 0x800700E1 || code == 0x800700E2) // virus infected / virus deleted
                    return InstallerLoc.L("Installer.Error.AntiVirus");
                if (code == 0x80070020 || code == 0x80070021) // sharing violation / lock violation
                    return InstallerLoc.L("Installer.Error.Sharing", AppResources.AppName);
            }
            return InstallerLoc.L("Installer.Error.Generic");
        }

        string GetDefaultTosContent()
        {
            // Returns null if the resource is missing or is not a string.
            return Application.Current.Resources["Eula"] as string;
        }

        void OnShowInstallationFolderInfo()
        {
            // Not awaited; the overlay opens and the method returns at once.
            Dialog.SubDialogOverlay.ShowDialog(DialogsUtil.Information(InstallerLoc.L("Installer.FolderInfo")));
        }

        async void OnLaunch()
        {
            if (IsPreview)
            {
                // Preview closes without launching anything.
                CloseDialog(true);
                return;
            }

            var exeFile = Path.Combine(InstallationFolder, AppResources.AppName + ".exe");

            // When the exe is missing, the error is shown and the dialog still closes with true.
            if (!File.Exists(exeFile))
            {
                await Dialog.SubDialogOverlay.ShowDialog(DialogsUtil.Error(InstallerLoc.L("Installer.CannotLocateExe", AppResources.AppName), "InstallationDialogViewModel", "OnLaunch"));
                CloseDialog(true);
                return;
            }

            System.Diagnostics.Process.Start(exeFile);
            CloseDialog(true);
        }

        /// <summary>
        /// Must be called before State first changes; otherwise RecenterScreen cannot move the
        /// window.
        /// </summary>
        public void SetMainWindow(Dialog dlg)
        {
            _mainDlg = dlg;
        }
    }

    // One feature card on the dialog: an icon resolved from the theme resources, a
    // title and a body text.
    class FeatureItem
    {
        /// <summary>
        /// Typed as object because TryFindResource returns whatever the theme resource holds, or
        /// null.
        /// </summary>
        public Object Icon { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
    }

    // One line on the dialog: a family product row or a promo row (icon, tagline and
    // host stay null for family rows).
    class AppLinkItem
    {
        /// <summary>
        /// Set only for promo rows, from the app's icon at size 64.
        /// </summary>
        public ImageSource Icon { get; set; }
        public string Name { get; set; }
        public string Tagline { get; set; }
        public string Host { get; set; }
        public string Url { get; set; }
    }
}
