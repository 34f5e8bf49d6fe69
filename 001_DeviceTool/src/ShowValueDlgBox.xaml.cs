/*
 * Code-behind for a dialog whose only coded action, Cancel, sets DialogResult to false and closes
 * it.
 */
using System.Windows;

namespace DeviceTool
{
    public partial class ShowValueDlgBox : Window
    {

        public ShowValueDlgBox()
        {
            InitializeComponent();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

    }
}
