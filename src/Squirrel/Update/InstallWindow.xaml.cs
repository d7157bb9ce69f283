/*
 * Runs a borderless installer window in two phases. Before installing, the install button is gated
 * by an agreement checkbox, except for Korean cultures, which skip that step. After installing,
 * the same button becomes a close button that can launch the installed game. SetInfo must be
 * called before the install button is clicked, because both the install and close handlers read
 * the stored option and program. Installation runs on a thread-pool task, and progress events and
 * the final UI changes are marshalled back through the window's Dispatcher.
 */
using Squirrel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Diagnostics;
using System.IO;

namespace Squirrel.Update;

/// <summary>
/// Interactions Squirrel bootstrapper UI.
/// </summary>
public partial class InstallWindow : Window
{

    /// <summary>
    /// Set only by SetInfo and null until then.
    /// </summary>
    private StartupOption opt;
    private Program program;
    private ProgressSource progressSource;
    private global::Update.UpdateResourceLoader resourceManager;

    // 隐私政策URL
    private Dictionary<LanguageType, string> privacyPolicyUrls = new Dictionary<LanguageType, string>
    { { LanguageType.Japan, "https://legal.game.example/app/privacy_new_ja.html" }, { LanguageType.Korea, "https://legal.game.example/app/privacy_ko.html" }, {  LanguageType.Other, "https://legal.game.example/app/privacy_new.html" } };

    // 用户协议URL
    private Dictionary<LanguageType, string> userAgreementRunUrls = new Dictionary<LanguageType, string>
    {
        { LanguageType.Japan, "https://legal.game.example/app/terms_new_ja.html" },
        { LanguageType.Korea, "https://legal.game.example/app/terms_20250515_pc_ko.html" },
        { LanguageType.Other, "https://legal.game.example/app/terms_new.html" }
    };

    // 支付用户协议URL
    private Dictionary<LanguageType, string> paymentAgreementRunUrls = new Dictionary<LanguageType, string>
    {
        { LanguageType.Japan, "https://legal.game.example/pay/payment_terms_ja.html" },
        { LanguageType.Other, "https://legal.game.example/pay/payment_terms.html" }
    };

    /// <summary>
    /// Mirrors the start-game checkbox; CloseButton_Click reads it to decide whether to launch the
    /// game.
    /// </summary>
    private bool startGame = true;

    public enum LanguageType
    {
        Japan,
        Korea,
        Other
    }

    public InstallWindow()
    {
        InitializeComponent();
        // Every lookup that finds nothing yields an empty string, so a missing key shows as a
        // blank label rather than throwing.
        this.resourceManager = new global::Update.UpdateResourceLoader(System.Reflection.Assembly.GetExecutingAssembly(), "Update.Properties.Resources");
        this.InstallBtn.Content = this.resourceManager.GetString("Install", null);
        this.AgreePanel.Visibility = Visibility.Visible;
        this.PrograssBar.Visibility = Visibility.Hidden;
        this.StartGamePanel.Visibility = Visibility.Hidden;
        this.StartGameCheckbox.IsChecked = true;

        this.progressSource = new ProgressSource();
        this.progressSource.Progress += ProgressSource_Progress;

        // Korean culture names (those starting "ko", such as "ko-KR") hide the agreement text and
        // panel and enable install at once.
        if (CultureInfo.CurrentCulture.Name.StartsWith("ko", StringComparison.OrdinalIgnoreCase))
        {
            this.AgreementTextBlock.Visibility = Visibility.Hidden;
            this.AgreePanel.Visibility = Visibility.Hidden;
            SetInstallBtnEnable(true);
        }
        else
        {
            this.AgreementTextBlock.Visibility = Visibility.Visible;
            // The enabled state starts from the checkbox's initial value, and the
            // Checked/Unchecked handlers keep it in sync afterwards.
            SetInstallBtnEnable(this.AgreeCheckBox.IsChecked == true);
            this.ReadAndAgreeRun.Text = this.resourceManager.GetString("ReadAndAgreeText", null);
            this.PrivacyPolicyRun.Text = this.resourceManager.GetString("PrivacyPolicyText", null);
            this.PaymentAgreementRun.Text = this.resourceManager.GetString("PaymentAgreementText", null);
            this.AndRun.Text = this.resourceManager.GetString("AndText", null);
            this.AndRun2.Text = this.resourceManager.GetString("AndText2", null);
            this.UserAgreementRun.Text = this.resourceManager.GetString("UserAgreementText", null);
            this.ReadAndAgreeRunLast.Text = this.resourceManager.GetString("ReadAndAgreeTextLast", null);
        }

        this.StartGameText.Text = this.resourceManager.GetString("StartGame", null);
    }

    public void SetInfo(StartupOption opt, Program program)
    {
        this.opt = opt;
        this.program = program;
    }

    private void CloseButton_Click(object sender, EventArgs e)
    {
        Environment.ExitCode = 0;
        // Because this runs as a click handler, the current dispatcher is the UI thread's, so this
        // ends its message loop; the launch below still runs within this handler.
        Dispatcher.CurrentDispatcher.InvokeShutdown();

        // The game launches only when the box is ticked and an install path exists; for example,
        // installPath "C:\Games\X" starts "C:\Games\X\Launch.exe".
        if (startGame && opt.installPath != null)
        {
            string exePath = null;
            try
            {
                exePath = Path.Combine(opt.installPath, "Launch.exe");
                Process.Start(exePath);
            }
            catch (Exception ex)
            {
                // A launch failure is reported in a message box, not rethrown.
                MessageBox.Show("Failed to start the game " + exePath + " " + ex.ToString());
            }
        }
    }

    private void AgreeCheckBox_Checked(object sender, RoutedEventArgs e)
    {
        SetInstallBtnEnable(true);
    }

    private void AgreeCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        SetInstallBtnEnable(false);
    }

    private void StartGameCheckBox_Checked(object sender, RoutedEventArgs e)
    {
        startGame = true;
    }

    private void StartGameCheckBox_UnChecked(object sender, RoutedEventArgs e)
    {
        startGame = false;
    }

    private void ProgressSource_Progress(object sender, int e)
    {
        // Progress can be raised off the UI thread, so the bar update is marshalled through
        // Invoke.
        this.Dispatcher.Invoke(() => { PrograssBar.Value = e; });
    }

    async private void InstallButton_Click(object sender, RoutedEventArgs e)
    {
        this.AgreePanel.Visibility = Visibility.Hidden;
        this.PrograssBar.Visibility = Visibility.Visible;
        SetInstallBtnEnable(false);
        // Installing on a thread-pool thread keeps the UI responsive; the Wait below blocks that
        // worker thread, not the UI thread.
        await Task.Run(() =>
        {
            string errorMsg = "";
            bool hasError = false;
            try
            {
                // The target is made absolute against the current working directory before being
                // passed on.
                program.Install(opt.silentInstall, progressSource, Path.GetFullPath(opt.target), opt.exeName).Wait();
            }
            catch (Exception exp)
            {
                errorMsg = exp.Message;
                hasError = true;
            }
            // These control changes run on the UI thread whether or not the install threw, so the
            // user always ends up with the close button.
            this.Dispatcher.Invoke(() =>
            {
                InstallBtn.Content = resourceManager.GetString("Done");
                SetInstallBtnEnable(true);
                // Rewiring the same button means removing the install handler prevents a second
                // install, and adding CloseButton_Click turns the button into the exit action.
                InstallBtn.Click -= InstallButton_Click;
                InstallBtn.Click += CloseButton_Click;
                PrograssBar.Visibility = Visibility.Hidden;
                StartGamePanel.Visibility = Visibility.Visible;
                StartGameCheckbox.IsChecked = true;
                if (hasError)
                {
                    ErrorMsg.Visibility = Visibility.Visible;
                    ErrorMsg.Content = errorMsg;
                }
            });
        });
    }

    private void MinimizeBtn_Click(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Minimized;
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }

    private void SetInstallBtnEnable(bool enable)
    {
        InstallBtn.IsEnabled = enable;
        // The disabled look is an opacity of 0.6.
        InstallBtn.Opacity = enable ? 1.0 : 0.6;
    }
    
    /// <summary>
    /// Matches on the culture name prefix: "ja-JP" gives Japan, "ko-KR" gives Korea, and anything
    /// else, including the invariant culture's empty name, gives Other.
    /// </summary>
    private LanguageType GetCurrentLanguageType()
    {
        string currentLanguage = CultureInfo.CurrentCulture.Name;
        if (currentLanguage.StartsWith("ja", StringComparison.OrdinalIgnoreCase))
        {
            return LanguageType.Japan;
        }
        else if (currentLanguage.StartsWith("ko", StringComparison.OrdinalIgnoreCase))
        {
            return LanguageType.Korea;
        }
        else
        {
            return LanguageType.Other;
        }
    }

    /// <summary>
    /// The hyperlink's Uri carries a marker name rather than an address. "UserAgreementRun" and
    /// "PaymentAgreementRun" select those tables, and any other value keeps the privacy policy page
    /// for the current language.
    /// </summary>
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        try
        {
            string destUrl = e.Uri.ToString();

            string url = privacyPolicyUrls[GetCurrentLanguageType()];

            if (destUrl == "UserAgreementRun")
            {
                url = userAgreementRunUrls[GetCurrentLanguageType()];
            }
            else if (destUrl == "PaymentAgreementRun")
            {
                url = paymentAgreementRunUrls[GetCurrentLanguageType()];
            }

            // 使用系统默认浏览器打开链接
            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });

            // Marking the event handled stops the Hyperlink from attempting its own navigation.
            e.Handled = true;
        }
        catch (Exception ex)
        {
            // A failed table lookup or browser launch is shown in a message box rather than
            // propagated.
            MessageBox.Show("Failed to open link: " + ex.Message);
        }
    }
}
