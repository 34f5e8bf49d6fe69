/*
 * Code-behind for a message dialog: OK closes it with a true result.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace DeviceTool
{
    public partial class PsexecMissingDlgBox : Window
    {

        public PsexecMissingDlgBox()
        {
            InitializeComponent();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Hands the link's absolute URI to Process.Start, so the shell's default handler opens it.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
        }

    }
}
