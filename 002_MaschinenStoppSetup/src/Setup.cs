using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Net.Sockets;
using IWshRuntimeLibrary;




namespace MaschinenStoppSetup
{
    /// <summary>
    /// Application class
    /// </summary>
    public class App : System.Windows.Application
    {
        /// <summary>
        /// App
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            MaschinenStoppSetup.App app = new MaschinenStoppSetup.App();
            app.InitializeComponent();
            app.Run();
        }
    }

    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {

        public string own_hostname = "";
        public string owndir = "";
        // configuration stuff

        public string USBSecure_Language = "german";// or english

        #region InitWindow

        /// <summary>
        /// InitWindow
        /// Call to InitializeComponent
        /// Set the localized content
        /// Initialize local Variables
        /// </summary>
        public MainWindow()
        {

            InitializeComponent();

            // set content of MainWindow
            // localization
            LabelHeadline.Content = GetLanguageString("USBSecure Professional - Einrichtung in 3 Schritten");
            LabelStep1Headline.Content = GetLanguageString("Schritt 1 (optional): Erstellen der zentralen Freigabe devices$");
            LabelStep2Headline.Content = GetLanguageString("Schritt 2 (notwendig): Installieren der Client-Software");
            LabelStep3Headline.Content = GetLanguageString("Schritt 3 (optional): Installieren der Administrator-Software");
            TextboxStep1.Text = GetLanguageString("USBSecure benötigt im Serverbetrieb eine zentrale Freigabe mit Namen devices$, in der die Konfigurationsdateien für die Zugriffe auf USB-Geräte (und andere Schnittstellen) gespeichert werden. Sie können diesen Schritt überspringen, falls Sie USBSecure nur auf einem StandAlone-Rechner verwenden möchten - oder später nachholen.");
            TextboxStep2.Text = GetLanguageString("USBSecure läuft als Windows-Dienst auf den Arbeitsplatz-Rechnern. Auf dem Rechner wird ein MSI-Paket installiert. Das MSI-Paket eignet sich auch zur flächendeckenden Installation mit Ihrer Softwareverteilung.");
            TextboxStep3.Text = GetLanguageString("Der Administrator hat über eine eigene Benutzeroberfläche die Möglichkeit, die zentralen Konfigurationsdateien zu bearbeiten. Mit diesem Schritt wird eine Exe-Datei in das Verzeichnis USBSecure\\bin dieses Rechners kopiert und eine Verknüpfung im Startmenü sowie auf dem Desktop erstellt.");
            Button1Durchfuehren.Content = GetLanguageString("Jetzt durchführen...");
            Button2Durchfuehren.Content = GetLanguageString("Jetzt durchführen...");
            Button3Durchfuehren.Content = GetLanguageString("Jetzt durchführen...");
            LabelAdminClient.Content = GetLanguageString("Admin-Client");

            // local initial values
            own_hostname = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            int intpos = path.LastIndexOf("\\");
            if (intpos > -1)
            {
                owndir = path.Substring(0, intpos);
            }

            // hidden until the start dialog has been shown (dispatcherTimer_Tick); the start dialog needs its owner's window handle
            this.Visibility = System.Windows.Visibility.Hidden;
            new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            dispatcherTimer.Start();
        }
        #endregion


        /// <summary>
        /// dispatcherTimer_Tick
        /// stops the timer, shows the start dialog, then makes the main window visible
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        //################################################################################
        {
            ((System.Windows.Threading.DispatcherTimer)sender).Stop();
            StartDlgBox dlg = new StartDlgBox();


            dlg.ShowDialog();
            if (dlg.DialogResult.HasValue)
            {
                bool? result = dlg.DialogResult.Value;
            }
            this.Visibility = System.Windows.Visibility.Visible;
        }
        //################################################################################






        #region static-change content

        //############################################################################
        //############################################################################
        /// <summary>
        /// Button1Durchfuehren_Click
        /// opens the dialog for creating the devices$ share
        /// </summary>
        private void Button1Durchfuehren_Click(object sender, RoutedEventArgs e)
        //#########################################################################
        {
            ShareDlgBox dlg = new ShareDlgBox();
            dlg.TextBoxComputer.Text = ServerNameHolen();
            dlg.ShowDialog();
            if (dlg.DialogResult.HasValue)
            {
                bool? result = dlg.DialogResult.Value;
            }
        }
        //############################################################################


        //############################################################################
        /// <summary>
        /// Button2Durchfuehren_Click
        /// installs the client MSI package
        /// </summary>
        private void Button2Durchfuehren_Click(object sender, RoutedEventArgs e)
        //#########################################################################
        {
            string sn = "";
            string snparam = "";
            sn = ServerNameHolen().Trim();
            snparam = " USBSECURE_SERVERNAME=\"" + sn.Replace("\"", "") + "\"";
            if (sn.Trim() == "")
            {
                snparam = "";
            }

            if (File.Exists(owndir + "\\Client\\USBSecure.msi"))
            {
                StartProcess("msiexec.exe", "-i \"" + owndir + "\\Client\\USBSecure.msi\"" + snparam, true);
            }
            else
            {
                MessageBox.Show("Datei 'USBSecure.msi' fehlt.");
            }

        }
        //############################################################################



        //############################################################################
        /// <summary>
        /// Button3Durchfuehren_Click
        /// copies the admin GUI into the installation folder and creates a desktop shortcut
        /// </summary>
        private void Button3Durchfuehren_Click(object sender, RoutedEventArgs e)
        //#########################################################################
        {
            try
            {
                if (ServerNameHolen().Trim() == "")
                {

                }


                if (File.Exists(owndir + "\\Admin\\USBSecure-Admin.exe"))
                {
                    string strServerProgPath = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\USBSecure", "ImagePath", null).ToString();

                    string strServerDirOnly = strServerProgPath.Replace("\\USBSecure.exe", "\\");
                    string strTargetDir = strServerDirOnly.Replace("\"", "");
                    File.Copy(owndir + "\\Admin\\USBSecure-Admin.exe", System.IO.Path.Combine(strTargetDir, "USBSecure-Admin.exe"), true);
                    if (File.Exists(owndir + "\\Admin\\USBSecure-Admin.exe.config"))
                    {
                        File.Copy(owndir + "\\Admin\\USBSecure-Admin.exe.config", System.IO.Path.Combine(strTargetDir, "USBSecure-Admin.exe.config"), true);
                    }
                    if (File.Exists(owndir + "\\Admin\\USBSecure-Admin.chm"))
                    {
                        File.Copy(owndir + "\\Admin\\USBSecure-Admin.chm", System.IO.Path.Combine(strTargetDir, "USBSecure-Admin.chm"), true);
                    }

                    IWshRuntimeLibrary.WshShell oShell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
                    IWshRuntimeLibrary.IWshShortcut link = oShell.CreateShortcut(@"C:\Users\Public\Desktop\USBSecure Administrator.lnk") as IWshRuntimeLibrary.IWshShortcut;
                    string iconLocation = strServerProgPath.Replace("\\USBSecure.exe", "\\USBSecure-Admin.exe");
                    iconLocation = iconLocation.Replace("\"", "");
                    link.IconLocation = iconLocation;
                    link.Arguments = "";
                    link.TargetPath = strServerProgPath.Replace("\\USBSecure.exe", "\\USBSecure-Admin.exe").Replace("\"", "");
                    link.WindowStyle = 1;// Normal
                    link.Description = "USBSecure Administrator";
                    link.WorkingDirectory = "";
                    link.Save();


                    UniversalDlgBox dlg = new UniversalDlgBox();
                    dlg.Title = "Admin-GUI kopiert";
                    dlg.TextBoxText.Text = "Die Admin-GUI (USBSecure-Admin.exe) wurde erfolgreich installiert.\n\nBitte beachten Sie, dass Sie die Software als Administrator ausführen müssen, um Konfigurationsänderungen durchzuführen (rechte Maustaste / Als Administrator ausführen).";
                    dlg.ShowDialog();
                    if (dlg.DialogResult.HasValue)
                    {
                        bool? result = dlg.DialogResult.Value;
                        if (result.Value == true)
                        {

                        }
                    }

                }
                else
                {
                    MessageBox.Show("Datei 'USBSecure-Admin.exe' fehlt.");
                }
            }
            catch (NullReferenceException)
            {
                MessageBox.Show("USBSecure wurde auf diesem Rechner noch nicht installiert. Führen Sie zunächst Schritt 2 aus.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        //############################################################################



        public string ServerNameHolen()
        {
            string sn = "";
            if (File.Exists(owndir + "\\servername.txt"))
            {
                sn = TextAusDateiLesen(owndir + "\\servername.txt");
            }
            return sn;
        }


        #region help

        public void StartProcess(string befehl, string argumente, bool wait)
        {
            Process p = new Process();
            ProcessStartInfo s = new ProcessStartInfo();
            p.StartInfo = s;
            s.CreateNoWindow = false;
            s.UseShellExecute = false;
            s.FileName = befehl;
            s.WindowStyle = ProcessWindowStyle.Normal;
            s.Arguments = argumente;
            p.Start();
            if (wait)
            {
                p.WaitForExit();
            }
            p.Close();

        }

        //#####################################################################
        private static string TextAusDateiLesen(string datei)
        //#####################################################################
        {
            string zeile = "";
            try
            {
                StreamReader sr = new StreamReader(datei, System.Text.Encoding.Default);
                while (sr.Peek() != -1)
                {
                    zeile = sr.ReadLine();
                }
                sr.Close();
            }
            catch (System.Exception)
            { }
            return zeile;
        }
        //#####################################################################



        public string GetSubnetMask()
        {

            try
            {
                foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork && adapter.Name.ToLower().Contains("lan"))
                        {
                            return ip.IPv4Mask.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return "255.255.255.0";
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        #endregion

        #endregion

        #region translation



        //#####################################################################
        public string GetLanguageString(string ToTranslate)
        //#####################################################################
        {
            string returnvalue = ToTranslate;
            // default is german

            if (USBSecure_Language == "german")
            {
                return ToTranslate;
            }

            if (ToTranslate == "USBSecure Professional - Einrichtung in 3 Schritten")
            {
                returnvalue = "USBSecure Professional - installation in 3 steps";
                return returnvalue;
            }
            if (ToTranslate == "Schritt 1 (optional): Erstellen der zentralen Freigabe devices$")
            {
                returnvalue = "Step 1 (optional): Create the devices$ network share";
                return returnvalue;
            }
            if (ToTranslate == "USBSecure benötigt im Serverbetrieb eine zentrale Freigabe mit Namen devices$, in der die Konfigurationsdateien für die Zugriffe auf USB-Geräte (und andere Schnittstellen) gespeichert werden. Sie können diesen Schritt überspringen, falls Sie USBSecure nur auf einem StandAlone-Rechner verwenden möchten - oder später nachholen.")
            {
                returnvalue = "In server mode all USBSecure configuration files are stored in a central network share 'devices$'. You can skip this step if you would like to install USBSecure only on a stand alone machine - or you can perform this step later.";
                return returnvalue;
            }
            if (ToTranslate == "USBSecure läuft als Windows-Dienst auf den Arbeitsplatz-Rechnern. Auf dem Rechner wird ein MSI-Paket installiert. Das MSI-Paket eignet sich auch zur flächendeckenden Installation mit Ihrer Softwareverteilung.")
            {
                returnvalue = "USBSecure runs as a service on client computers. A MSI package will be installed. This MSI package can also be deployed by your software distribution system.";
                return returnvalue;
            }
            if (ToTranslate == "Schritt 2 (notwendig): Installieren der Client-Software")
            {
                returnvalue = "Step 2: Installation of client software";
                return returnvalue;
            }
            if (ToTranslate == "Schritt 3 (optional): Installieren der Administrator-Software")
            {
                returnvalue = "Step 3 (optional): Installation of administrator software";
                return returnvalue;
            }
            if (ToTranslate == "Der Administrator hat über eine eigene Benutzeroberfläche die Möglichkeit, die zentralen Konfigurationsdateien zu bearbeiten. Mit diesem Schritt wird eine Exe-Datei in das Verzeichnis USBSecure\\bin dieses Rechners kopiert und eine Verknüpfung im Startmenü sowie auf dem Desktop erstellt.")
            {
                returnvalue = "Administrators can configure the centralized USBSecure configuration files with an administrative GUI. You can copy this GUI into your local USBSecure\\bin folder of this computer now and create shortcuts in start menu and on the desktop.";
                return returnvalue;
            }
            if (ToTranslate == "Jetzt durchführen...")
            {
                returnvalue = "Start now...";
                return returnvalue;
            }
            if (ToTranslate == "Admin-Client")
            {
                returnvalue = "Admin";
                return returnvalue;
            }
            if (ToTranslate == "")
            {
                returnvalue = "";
                return returnvalue;
            }
            if (ToTranslate == "")
            {
                returnvalue = "";
                return returnvalue;
            }

            if (ToTranslate == "")
            {
                returnvalue = "";
                return returnvalue;
            }
            if (ToTranslate == "")
            {
                returnvalue = "";
                return returnvalue;
            }
            if (ToTranslate == "")
            {
                returnvalue = "";
                return returnvalue;
            }

            return returnvalue;
        }


        #endregion
        //#####################################################################
    }

    /// <summary>
    /// ShareTestDlgBox
    /// </summary>
    public partial class ShareTestDlgBox : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {


        public int done;
        public string gl_server = "";
        public int anzahl_fehler = 0;


        //############################################################################
        /// <summary>
        /// contructor.
        /// </summary>            
        public ShareTestDlgBox(string server)
        //#########################################################################
        {
            this.gl_server = server;
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;

            // localize window
            this.Title = GetLanguageString("Freigabe testen");
            LabelHeadline1.Content = GetLanguageString("Testen der Freigabe");
            LabelAccessible.Content = GetLanguageString("Freigabe erreichbar?");
            ButtonZurueck.Content = GetLanguageString("Zurück"); ;

            ImageOK1.Visibility = System.Windows.Visibility.Hidden;
            ImageError1.Visibility = System.Windows.Visibility.Hidden;
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 800);
            dispatcherTimer.Start();

            LabelStatus.Content = GetLanguageString("Test läuft...");
        }
        //#####################################################################

        //#####################################################################
        private void dispatcherTimer_Tick(object sender, System.EventArgs e)
        //##################################################################
        {
            if (done == 0)
            {
                if (ShareExists(gl_server))
                {
                    ImageOK1.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    ImageError1.Visibility = System.Windows.Visibility.Visible;
                    anzahl_fehler++;
                }

            }

            if (anzahl_fehler == 0)
            {
                LabelStatus.Content = GetLanguageString("Test beendet - alles OK");
                LabelStatus.Foreground = System.Windows.Media.Brushes.Green;
            }
            else
            {
                LabelStatus.Content = GetLanguageString("Test beendet - Freigabe nicht erreichbar");
                LabelStatus.Foreground = System.Windows.Media.Brushes.Red;
            }
            done++;
            ((System.Windows.Threading.DispatcherTimer)sender).Stop();
        }
        //#####################################################################

        //#####################################################################
        private bool ShareExists(string server)
        //#####################################################################
        {
            bool retval = false;

            if (System.IO.Directory.Exists(@"\\" + server + @"\devices$"))
            {
                retval = true;
            }

            return retval;
        }
        //#####################################################################

        //#####################################################################
        private bool FolderWriteable(string testfolder)
        //#####################################################################
        {
            bool retval = false;
            retval = true;
            try
            {
                StreamWriter sw = new StreamWriter(testfolder + @"\" + @"Testfile.txt", false, Encoding.Default);
                sw.WriteLine("Test");
                sw.Close();
                System.IO.File.Delete(testfolder + @"\" + @"Testfile.txt");
            }
            catch (Exception)
            {
                retval = false;
            }

            return retval;
        }
        //#####################################################################



        //#####################################################################
        public string GetLanguageString(string ToTranslate)
        //#####################################################################
        {
            string returnvalue = ToTranslate;
            if (((MainWindow)Application.Current.MainWindow).USBSecure_Language == "german")
            {
                return ToTranslate;
            }

            if (ToTranslate == "Testen der Freigabe")
            {
                returnvalue = "Test the share";
                return returnvalue;
            }
            if (ToTranslate == "Test läuft...")
            {
                returnvalue = "Test is running...";
                return returnvalue;
            }
            if (ToTranslate == "Freigabe testen")
            {
                returnvalue = "Test share";
                return returnvalue;
            }
            if (ToTranslate == "Freigabe erreichbar?")
            {
                returnvalue = "Share accessible?";
                return returnvalue;
            }

            if (ToTranslate == "Zurück")
            {
                returnvalue = "Go back";
                return returnvalue;
            }
            if (ToTranslate == "Test beendet - alles OK")
            {
                returnvalue = "Test finished - everything OK";
                return returnvalue;
            }
            if (ToTranslate == "Test beendet - Freigabe nicht erreichbar")
            {
                returnvalue = "Test finished - share not accessible";
                return returnvalue;
            }
            return returnvalue;
        }


    }

    /// <summary>
    /// StartDlgBox
    /// </summary>
    public partial class StartDlgBox : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {


        //############################################################################
        /// <summary>
        /// contructor.
        /// </summary>            
        public StartDlgBox()
        //#########################################################################
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;

            // no frame and no button: the start dialog closes by itself
            System.Windows.Threading.DispatcherTimer closeTimer = new System.Windows.Threading.DispatcherTimer();
            closeTimer.Tick += new EventHandler(closeTimer_Tick);
            closeTimer.Interval = new TimeSpan(0, 0, 0, 2);
            closeTimer.Start();
        }
        //#####################################################################

        //#####################################################################
        private void closeTimer_Tick(object sender, System.EventArgs e)
        //##################################################################
        {
            ((System.Windows.Threading.DispatcherTimer)sender).Stop();
            this.Close();
        }
        //#####################################################################
    }

    /// <summary>
    /// UniversalDlgBox
    /// </summary>
    public partial class UniversalDlgBox : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {


        //############################################################################
        /// <summary>
        /// contructor.
        /// </summary>            
        public UniversalDlgBox()
        //#########################################################################
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }
        //#####################################################################
    }



}
