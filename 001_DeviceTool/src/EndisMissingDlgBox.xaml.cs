/*
 * Code-behind for a message dialog whose only action, OK, sets DialogResult to true and so closes
 * it.
 */
using System.Windows;

namespace DeviceTool
{
    public partial class EndisMissingDlgBox : Window
    {

        public EndisMissingDlgBox()
        {
            InitializeComponent();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
