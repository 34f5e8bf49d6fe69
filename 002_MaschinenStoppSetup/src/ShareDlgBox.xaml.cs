/*
 * A WPF dialog that guides setup of the devices$ share and the optional devicesRW$ share. The
 * "create" handlers set the shares up on the local machine by running net.exe, cmd.exe and
 * cacls.exe one after another through StartProcess. The computer name typed or filled into
 * TextBoxComputer is written to servername.txt next to the executable on every change. The test
 * button passes that name to ShareTestDlgBox. Every visible text is German in code and passes
 * through GetLanguageString, which reads the language from the application's MainWindow, so the
 * main window must exist and be a MainWindow before this dialog is built.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;

namespace MaschinenStoppSetup
{
    /// <summary>
    /// Interaktionslogik für ShareDlgBox.xaml
    /// </summary>
    public partial class ShareDlgBox : Window
    {
        /// <summary>
        /// Folder that holds the running assembly, without a trailing backslash. The constructor
        /// fills it, and it serves as the base for the Server\*.cfg sources and for servername.txt.
        /// It stays empty if the location holds no backslash.
        /// </summary>
        public String owndir = "";

        public ShareDlgBox()
        {
            InitializeComponent();
            // Makes the application's main window the owner, so the dialog stays above it.
            // GetLanguageString reads the same window for the language setting.
            Owner = Application.Current.MainWindow;
            // 560 is the collapsed height that ExpanderRW_Collapsed also uses. ExpanderRW_Expanded
            // switches to 720.
            Height = 560;
            // Each caption is written in German and passed through GetLanguageString. To translate
            // a new text, its exact German string must also be added as a key there.
            LabelCreateHeadline.Content = GetLanguageString("Erstellen der Freigabe devices$");
            TextBox1Create.Text = GetLanguageString("Die devices$-Freigabe kann auf diesem oder einem anderen Computer erstellt werden. Die Gruppe 'Jeder' (Everyone) benötigt Leserechte auf diese Freigabe.");
            TextBox2Create.Text = GetLanguageString("Falls Sie die devices$-Freigabe auf diesem Rechner erstellen möchten, können Sie das automatisiert tun. Das angegebene Verzeichnis wird dabei erstellt.");
            LabelFolder1.Content = GetLanguageString("Verzeichnis:");
            TextBox3Create.Text = GetLanguageString("Falls Sie die devices$-Freigabe auf einem anderen Rechner erstellen möchten, können Sie dieses Setup auf dem betreffenden Rechner starten oder die Freigabe manuell einrichten.");
            TextBox4Create.Text = GetLanguageString("Testen Sie die neu erstellte Freigabe.");
            LabelCreate2.Content = GetLanguageString("Computer, auf dem sich die Freigabe devices$ befindet:");
            TextBox5Create.Text = GetLanguageString("Bitte geben Sie hier den Computernamen ein, auf dem Sie die Freigabe erstellt haben. Der Computername wird für den weiteren Verlauf des Setups und zum Testen der Freigabe benötigt. Bitte nur den Computernamen ohne Prefix oder Suffix angeben.");
            LabelCreate3.Content = GetLanguageString("Erstellen der Freigabe devicesRW$ (optional)");
            Title = GetLanguageString("Freigabe erstellen");
            ButtonFreigabeErstellen.Content = GetLanguageString("Freigabe jetzt erstellen");
            ButtonManuell.Content = GetLanguageString("Freigabe manuell erstellen");
            LabelAlternativ.Content = GetLanguageString("alternativ:");
            ButtonFreigabeTesten.Content = GetLanguageString("Freigabe testen");
            ButtonZurueckTop.Content = GetLanguageString("Zurück");
            ButtonZurueck.Content = GetLanguageString("Zurück");
            TextBoxRW.Text = GetLanguageString("Die devicesRW$-Freigabe wird benötigt, um Informationen über den Client zu sammeln (z.B. alle installierten USB-Geräte), aber auch, um per GUI Konfigurationsänderungen ohne Verzögerung anzuwenden. Sie kann auf diesem oder einem anderen Computer erstellt werden. Die Gruppe 'Jeder' (Everyone) benötigt Schreibrechte auf diese Freigabe. USBSecure ist auch ohne diese Freigabe lauffähig.");
            TextBox6Create.Text = GetLanguageString("Falls Sie die devicesRW$-Freigabe auf diesem Rechner erstellen möchten, können Sie das automatisiert tun. Das angegebene Verzeichnis wird dabei erstellt.");
            LabelFolder2.Content = GetLanguageString("Verzeichnis:");
            ButtonFreigabeRwErstellen.Content = GetLanguageString("Freigabe jetzt erstellen");
            // The long devicesRW$ explanation starts hidden, to match the 560 height.
            // ExpanderRW_Expanded shows it.
            TextBoxRW.Visibility = Visibility.Collapsed;

            // Example: a location of C:\Setup\Setup.exe gives "C:\Setup". Cutting at the last
            // backslash drops the file name.
            String path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            int lastseparator = path.LastIndexOf("\\");
            if (lastseparator > -1)
            {
                owndir = path.Substring(0, lastseparator);
            }

        }

        /// <summary>
        /// Builds the devices$ share on this computer from the folder typed in TextBoxVerzeichnis.
        /// Each external command runs to completion before the next one starts, so the folder
        /// exists before rights are set and files are copied, and the share is created last.
        /// </summary>
        private void ButtonFreigabeErstellen_Click(object sender, RoutedEventArgs e)
        {

            // Quote characters are removed because the code wraps the path in its own quotes for
            // every command line. A stray quote would break those arguments.
            String Verzeichnis = TextBoxVerzeichnis.Text.Replace("\"", "");
            // Removes any existing devices$ share first. "net share" cannot create a share whose
            // name is already in use, so this lets the dialog be run again with a different
            // folder.
            StartProcess("net.exe", "share devices$ /d /yes", true); //Freigabe besteht bereits
            // "md" through cmd.exe creates the folder, and the Backup folder below it, including
            // any missing parent folders.
            StartProcess("cmd.exe", "/c md \"" + Verzeichnis + "\"", true);
            StartProcess("cmd.exe", "/c md \"" + Verzeichnis + "\\Backup\"", true);
            // /E edits the existing ACL instead of replacing it, and /G ...:R adds read access.
            // The grant is given to both the German group name "Jeder" and the English "Everyone",
            // because only one of them exists on a given Windows language version.
            StartProcess("cacls.exe", "\"" + Verzeichnis + "\" /E /G Jeder:R", true);
            StartProcess("cacls.exe", "\"" + Verzeichnis + "\" /E /G Everyone:R", true);
            // Copies the six device configuration files from the Server folder next to the setup
            // executable into the new share folder.
            StartProcess("cmd.exe", "/c copy \"" + owndir + "\\Server\\cd.cfg\" \"" + Verzeichnis + "\"", true);
            StartProcess("cmd.exe", "/c copy \"" + owndir + "\\Server\\floppy.cfg\" \"" + Verzeichnis + "\"", true);
            StartProcess("cmd.exe", "/c copy \"" + owndir + "\\Server\\usb.cfg\" \"" + Verzeichnis + "\"", true);
            StartProcess("cmd.exe", "/c copy \"" + owndir + "\\Server\\firewire.cfg\" \"" + Verzeichnis + "\"", true);
            StartProcess("cmd.exe", "/c copy \"" + owndir + "\\Server\\sdcard.cfg\" \"" + Verzeichnis + "\"", true);
            StartProcess("cmd.exe", "/c copy \"" + owndir + "\\Server\\esata.cfg\" \"" + Verzeichnis + "\"", true);
            // Like cacls, the share is created once with each group name. Only the command whose
            // group name resolves on this OS language can succeed.
            StartProcess("net.exe", "share devices$=\"" + Verzeichnis + "\" /grant:Everyone,FULL", true);
            StartProcess("net.exe", "share devices$=\"" + Verzeichnis + "\" /grant:Jeder,FULL", true);
            // Because the share was made locally, the local computer name goes into
            // TextBoxComputer. That raises TextChanged, which writes servername.txt.
            String cname = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
            TextBoxComputer.Text = cname;
            // A confirmation message only. Its dialog result does not change what happens next.
            UniversalDlgBox dlgBox = new UniversalDlgBox();
            dlgBox.Title = GetLanguageString("Freigabe erstellt");
            dlgBox.TextBoxText.Text = GetLanguageString("Die Freigabe wurde auf diesem Computer erstellt.\n\nÜber 'Freigabe testen' können Sie die Funktionstüchtigkeit überprüfen.");
            dlgBox.ShowDialog();
            if (dlgBox.DialogResult.HasValue)
            {
                bool dresult = dlgBox.DialogResult.Value;
            }
        }

        /// <summary>
        /// Runs an external program with the given arguments. When wait is true, it blocks the
        /// calling (UI) thread until the program exits. Close then frees the Process object's
        /// resources without ending the program.
        /// </summary>
        public void StartProcess(string befehl, string argumente, Boolean wait)
        {
            Process p = new Process();
            ProcessStartInfo psi = new ProcessStartInfo();
            p.StartInfo = psi;
            psi.CreateNoWindow = false;
            // With UseShellExecute false the executable is started directly and found through the
            // search path. CreateNoWindow false still lets console programs show their window.
            psi.UseShellExecute = false;
            psi.FileName = befehl;
            psi.WindowStyle = ProcessWindowStyle.Normal;
            psi.Arguments = argumente;
            p.Start();
            if (wait == true)
                p.WaitForExit();
            p.Close();
        }

        /// <summary>
        /// Opens the step-by-step guide for setting up the share by hand, modally.
        /// </summary>
        private void ButtonManuell_Click(object sender, RoutedEventArgs e)
        {
            ShareManualDlgBox dlgBox = new ShareManualDlgBox();
            dlgBox.ShowDialog();
            if (dlgBox.DialogResult.HasValue)
            {
                bool dresult = dlgBox.DialogResult.Value;
            }
        }

        /// <summary>
        /// Checks the share on the named computer in ShareTestDlgBox. The name is trimmed, so
        /// entries made only of spaces count as empty.
        /// </summary>
        private void ButtonFreigabeTesten_Click(object sender, RoutedEventArgs e)
        {
            if (TextBoxComputer.Text.Trim() == "")
            {
                MessageBox.Show(GetLanguageString("Bitte tragen Sie den Namen des Computers ein, auf dem sich die Freigabe devices$ befindet."));
            }
            else
            {
                ShareTestDlgBox dlgBox = new ShareTestDlgBox(TextBoxComputer.Text.Trim());
                // The headline shows the UNC path being tested. For example, "SRV01" becomes
                // \\SRV01\devices$.
                dlgBox.LabelHeadline.Content = "\\\\" + TextBoxComputer.Text.Trim() + "\\devices$";
                dlgBox.ShowDialog();
                if (dlgBox.DialogResult.HasValue)
                {
                    bool dresult = dlgBox.DialogResult.Value;
                }
            }
        }

        /// <summary>
        /// Runs on every keystroke and on programmatic changes, so servername.txt always holds the
        /// current content of the box.
        /// </summary>
        private void TextBoxComputer_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextdateiErzeugen(owndir + "\\servername.txt", TextBoxComputer.Text);
        }

        /// <summary>
        /// Writes inhalt plus a line break to the file at name, overwriting any existing file, in
        /// the system's default ANSI code page. Any exception is caught and dropped, so no message
        /// appears if the file cannot be written.
        /// </summary>
        private void TextdateiErzeugen(String name, string inhalt)
        {
            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(name, false, System.Text.Encoding.Default);
                sw.WriteLine(inhalt);
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the optional devicesRW$ share in the same order as the devices$ handler, but with
        /// change rights instead of read rights, and with three subfolders instead of Backup. No
        /// configuration files are copied here.
        /// </summary>
        private void ButtonFreigabeRwErstellen_Click(object sender, RoutedEventArgs e)
        {
            String Verzeichnis = TextBoxVerzeichnisRW.Text.Replace("\"", "");
            StartProcess("net.exe", "share devicesRW$ /d /yes", true); //Freigabe besteht bereits
            StartProcess("cmd.exe", "/c md \"" + Verzeichnis + "\"", true);
            // Creates the AdditionalDevices, ExistingUsbDevices and ServiceRestart subfolders
            // inside the share folder.
            StartProcess("cmd.exe", "/c md \"" + Verzeichnis + "\\AdditionalDevices\"", true);
            StartProcess("cmd.exe", "/c md \"" + Verzeichnis + "\\ExistingUsbDevices\"", true);
            StartProcess("cmd.exe", "/c md \"" + Verzeichnis + "\\ServiceRestart\"", true);
            // ":C" grants change (read and write) access, which the explanation text says this
            // share needs.
            StartProcess("cacls.exe", "\"" + Verzeichnis + "\" /E /G Jeder:C", true);
            StartProcess("cacls.exe", "\"" + Verzeichnis + "\" /E /G Everyone:C", true);

            // The share permission is CHANGE here, while devices$ uses FULL.
            StartProcess("net.exe", "share devicesRW$=\"" + Verzeichnis + "\" /grant:Everyone,CHANGE", true);
            StartProcess("net.exe", "share devicesRW$=\"" + Verzeichnis + "\" /grant:Jeder,CHANGE", true);

            // This also overwrites any name already typed into TextBoxComputer, which belongs to
            // the devices$ share, with the local computer name.
            String cname = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
            TextBoxComputer.Text = cname;

            UniversalDlgBox dlgBox = new UniversalDlgBox();
            dlgBox.Title = GetLanguageString("Freigabe erstellt");
            dlgBox.TextBoxText.Text = GetLanguageString("Die Freigabe wurde auf diesem Computer erstellt.");
            dlgBox.ShowDialog();
            if (dlgBox.DialogResult.HasValue)
            {
                bool dresult = dlgBox.DialogResult.Value;
            }
        }

        private void ButtonZurueck_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The expanded state needs 720 pixels for the devicesRW$ section. The upper back button is
        /// hidden while it is open, so that only one back button shows.
        /// </summary>
        private void ExpanderRW_Expanded(object sender, RoutedEventArgs e)
        {
            Height = 720;
            TextBoxRW.Visibility = Visibility.Visible;
            ButtonZurueckTop.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Restores the 560 height and the visibility settings from the constructor.
        /// </summary>
        private void ExpanderRW_Collapsed(object sender, RoutedEventArgs e)
        {
            Height = 560;
            TextBoxRW.Visibility = Visibility.Collapsed;
            ButtonZurueckTop.Visibility = Visibility.Visible;
        }

        /***********************************************************************
         * 
         * Stellt die Übersetzungstabelle bereit
         * 
         ***********************************************************************/
        public String GetLanguageString(String ToTranslate)
        {
            // Fallback result: any text that is not in the table below comes back unchanged, in
            // German.
            String ToReturn = ToTranslate;

            // Casts the main window to MainWindow, which throws if the main window has another
            // type. Anything except exactly "german" selects the English table. For example,
            // "Zurück" becomes "Go back".
            if (((MainWindow)Application.Current.MainWindow).USBSecure_Language == "german")
            {
                return ToTranslate;
            }
            else if (ToTranslate == "Erstellen der Freigabe devices$")
            {
                ToReturn = "Create the devices$ share";
                return ToReturn;

            }
            else if (ToTranslate == "Die devices$-Freigabe kann auf diesem oder einem anderen Computer erstellt werden. Die Gruppe 'Jeder' (Everyone) benötigt Leserechte auf diese Freigabe.")
            {
                ToReturn = "The devices$ share can be created on this or another computer. Group 'Everyone' needs READ access to this share.";
                return ToReturn;

            }
            else if (ToTranslate == "Falls Sie die devices$-Freigabe auf diesem Rechner erstellen möchten, können Sie das automatisiert tun. Das angegebene Verzeichnis wird dabei erstellt.")
            {
                ToReturn = "If you would like to create the devices$ share on this computer, it can be done automatically. The specified folder will be created.";
                return ToReturn;

            }
            else if (ToTranslate == "Falls Sie die devicesRW$-Freigabe auf diesem Rechner erstellen möchten, können Sie das automatisiert tun. Das angegebene Verzeichnis wird dabei erstellt.")
            {
                ToReturn = "If you would like to create the devicesRW$ share on this computer, it can be done automatically. The specified folder will be created.";
                return ToReturn;

            }
            else if (ToTranslate == "Verzeichnis:")
            {
                ToReturn = "Folder:";
                return ToReturn;
            }
            else if (ToTranslate == "Falls Sie die devices$-Freigabe auf einem anderen Rechner erstellen möchten, können Sie dieses Setup auf dem betreffenden Rechner starten oder die Freigabe manuell einrichten.")
            {
                ToReturn = "If you would like to create the devices$ share on another computer, you can start this Setup on that computer or create the share manually.";
                return ToReturn;

            }
            else if (ToTranslate == "Testen Sie die neu erstellte Freigabe.")
            {
                ToReturn = "Test the new share.";
                return ToReturn;

            }
            else if (ToTranslate == "Computer, auf dem sich die Freigabe devices$ befindet:")
            {
                ToReturn = "Computer where the devices$ share is located:";
                return ToReturn;

            }
            else if (ToTranslate == "Bitte geben Sie hier den Computernamen ein, auf dem Sie die Freigabe erstellt haben. Der Computername wird für den weiteren Verlauf des Setups und zum Testen der Freigabe benötigt. Bitte nur den Computernamen ohne Prefix oder Suffix angeben.")
            {
                ToReturn = "Please specify the name of the computer where the devices$ share is located. The computer name will be used for further installation and for the testing of the share. Please specify only the computer name without prefix or suffix.";
                return ToReturn;

            }
            else if (ToTranslate == "Erstellen der Freigabe devicesRW$ (optional)")
            {
                ToReturn = "Create the devicesRW$ share (optional)";
                return ToReturn;

            }
            else if (ToTranslate == "Freigabe erstellen")
            {
                ToReturn = "Create share";
                return ToReturn;

            }
            else if (ToTranslate == "Freigabe jetzt erstellen")
            {
                ToReturn = "Create share now";
                return ToReturn;

            }
            else if (ToTranslate == "Freigabe manuell erstellen")
            {
                ToReturn = "Create share manually";
                return ToReturn;

            }
            else if (ToTranslate == "alternativ:")
            {
                ToReturn = "alternatively:";
                return ToReturn;

            }
            else if (ToTranslate == "Freigabe testen")
            {
                ToReturn = "Test the share";
                return ToReturn;

            }
            else if (ToTranslate == "Zurück")
            {
                ToReturn = "Go back";
                return ToReturn;

            }
            else if (ToTranslate == "Die devicesRW$-Freigabe wird benötigt, um Informationen über den Client zu sammeln (z.B. alle installierten USB-Geräte), aber auch, um per GUI Konfigurationsänderungen ohne Verzögerung anzuwenden. Sie kann auf diesem oder einem anderen Computer erstellt werden. Die Gruppe 'Jeder' (Everyone) benötigt Schreibrechte auf diese Freigabe. USBSecure ist auch ohne diese Freigabe lauffähig.")
            {
                ToReturn = "The devicesRW$ share is necessary for collecting client information (e.g. installed USB devices), and for applying configuration changes immediately. The share can be created on this or another computer. Group 'Everyone' needs WRITE access to this share. USBSecure is also able to run without this share.";
                return ToReturn;

            }
            else if (ToTranslate == "Freigabe erstellt")
            {
                ToReturn = "Share created";
                return ToReturn;

            }
            else if (ToTranslate == "Die Freigabe wurde auf diesem Computer erstellt.\n\nÜber 'Freigabe testen' können Sie die Funktionstüchtigkeit überprüfen.")
            {
                ToReturn = "Share created successfully.\n\nClick 'Test the share' to ensure that the share is working correctly.";
                return ToReturn;

            }
            else if (ToTranslate == "Bitte tragen Sie den Namen des Computers ein, auf dem sich die Freigabe devices$ befindet.")
            {
                ToReturn = "Please specify the server with the devices$ share.";
                return ToReturn;

            }
            else if (ToTranslate == "Die Freigabe wurde auf diesem Computer erstellt.")
            {
                ToReturn = "Share has been created successfully on this computer.";
                return ToReturn;

            }
            else if (ToTranslate == "")
            {
                // The empty string maps to itself, the same result the fallback would give.
                ToReturn = "";
                return ToReturn;

            }

            // Reached only for texts with no entry. Keys must match character for character,
            // including "\n".
            return ToReturn;
        }
    }
}
