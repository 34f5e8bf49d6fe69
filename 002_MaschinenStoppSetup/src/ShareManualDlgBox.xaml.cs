/*
 * Shows a modal dialog with three written steps for creating the devices$ share by hand: make the
 * folders, set NTFS read rights, and share the folder. It has no logic beyond filling its labels
 * and text boxes. Each text is German in code and passes through this class's own
 * GetLanguageString table, which mirrors the one in ShareDlgBox. Its "Zurück" entry is duplicated
 * in both tables.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MaschinenStoppSetup
{
    /// <summary>
    /// Interaktionslogik für ShareManualDlgBox.xaml
    /// </summary>
    public partial class ShareManualDlgBox : Window
    {
        public ShareManualDlgBox()
        {
            InitializeComponent();
            // The main window becomes the owner, and is also read by GetLanguageString, so it must
            // already be a MainWindow.
            Owner = Application.Current.MainWindow;
            Title = GetLanguageString("Erstellen der Freigabe");
            LabelHeadline.Content = GetLanguageString("Manuelles Erstellen der Freigabe devices$");
            ButtonZurueck.Content = GetLanguageString("Zurück");
            LabelStep1.Content = GetLanguageString("Schritt 1: Verzeichnis erstellen");
            LabelStep2.Content = GetLanguageString("Schritt 2: Einrichten der NTFS-Berechtigungen");
            LabelStep3.Content = GetLanguageString("Schritt 3: Erstellen der Freigabe");
            // The step texts list the same six .cfg files and the Backup subfolder that
            // ShareDlgBox's automatic setup creates. If that setup changes, these instructions
            // should change with it.
            TextBoxStep1.Text = GetLanguageString("Erstellen Sie ein Verzeichnis namens 'USBSecure', z.B. C:\\USBSecure. Erstellen Sie unterhalb dieses Verzeichnisses das Verzeichnis 'Devices'. Erstellen Sie unterhalb von 'Devices' das Verzeichnis 'Backup'. Kopieren Sie in das Verzeichnis 'Devices' die Dateien usb.cfg, cd.cfg, esata.cfg, firewire.cfg, floppy.cfg und sdcard.cfg.");
            TextBoxStep2.Text = GetLanguageString("Fügen Sie für das Verzeichnis 'Devices' folgende NTFS-Berechtigung hinzu: LESEN-Recht für die Gruppe 'Jeder' (bei englischen Betriebssystemen: Everyone).");
            TextBoxStep3.Text = GetLanguageString("Geben Sie das in Schritt 1 erstellte Verzeichnis 'Devices' als 'devices$' frei. Erteilen Sie der Gruppe 'Jeder' (engl. Everyone) die Freigabeberechtigung LESEN.");

        }

        /***********************************************************************
         * 
         * Stellt die Übersetzungstabelle bereit
         * 
         ***********************************************************************/
        public String GetLanguageString(String ToTranslate)
        {
            // Unknown texts fall through and are returned unchanged.
            String ToReturn = ToTranslate;

            // Only the exact value "german" keeps the German texts. Any other value uses the
            // English entries below. For example, "Schritt 3: Erstellen der Freigabe" becomes
            // "Step 3: Create share".
            if (((MainWindow)Application.Current.MainWindow).USBSecure_Language == "german")
            {
                return ToTranslate;
            }
            else if (ToTranslate == "Erstellen der Freigabe")
            {
                ToReturn = "Create share";
                return ToReturn;

            }
            else if (ToTranslate == "Manuelles Erstellen der Freigabe devices$")
            {
                ToReturn = "Create share devices$ manually";
                return ToReturn;

            }
            else if (ToTranslate == "Zurück")
            {
                ToReturn = "Go back";
                return ToReturn;

            }
            else if (ToTranslate == "Schritt 1: Verzeichnis erstellen")
            {
                ToReturn = "Step 1: Create folder";
                return ToReturn;

            }
            else if (ToTranslate == "Schritt 2: Einrichten der NTFS-Berechtigungen")
            {
                ToReturn = "Step 2: Configure NTFS permissions";
                return ToReturn;

            }
            else if (ToTranslate == "Schritt 3: Erstellen der Freigabe")
            {
                ToReturn = "Step 3: Create share";
                return ToReturn;
            }
            else if (ToTranslate == "Erstellen Sie ein Verzeichnis namens 'USBSecure', z.B. C:\\USBSecure. Erstellen Sie unterhalb dieses Verzeichnisses das Verzeichnis 'Devices'. Erstellen Sie unterhalb von 'Devices' das Verzeichnis 'Backup'. Kopieren Sie in das Verzeichnis 'Devices' die Dateien usb.cfg, cd.cfg, esata.cfg, firewire.cfg, floppy.cfg und sdcard.cfg.")
            {
                ToReturn = "Create a folder named 'USBSecure', e.g. C:\\USBSecure. In this folder create a new subfolder 'Devices'. In 'Devices' create a subfolder 'Backup'. Copy the files usb.cfg, cd.cfg, esata.cfg, firewire.cfg, floppy.cfg and sdcard.cfg from the installation source into folder 'Devices'.";
                return ToReturn;

            }
            else if (ToTranslate == "Fügen Sie für das Verzeichnis 'Devices' folgende NTFS-Berechtigung hinzu: LESEN-Recht für die Gruppe 'Jeder' (bei englischen Betriebssystemen: Everyone).")
            {
                ToReturn = "Add the following NTFS permission to folder 'Devices': READ permission for group 'Everyone'.";
                return ToReturn;

            }
            else if (ToTranslate == "Geben Sie das in Schritt 1 erstellte Verzeichnis 'Devices' als 'devices$' frei. Erteilen Sie der Gruppe 'Jeder' (engl. Everyone) die Freigabeberechtigung LESEN.")
            {
                ToReturn = "Share the folder you created in step 1 as 'devices$' in computer management. Set READ permissions to group 'Everyone' for this share.";
                return ToReturn;

            }
            else if (ToTranslate == "")
            {
                // The empty string maps to itself, like the fallback.
                ToReturn = "";
                return ToReturn;

            }

            // Returns the original German text when no key matched exactly.
            return ToReturn;
        }
    }
}
