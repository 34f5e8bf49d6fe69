/*
 * Modal yes/no confirmation. Each button only sets DialogResult, and on a window opened with
 * ShowDialog that also closes it and hands the value back to the caller.
 */
using System.Windows;

namespace DeviceTool
{
    public partial class DeactivateDlgBox : Window
    {
     
        public DeactivateDlgBox()
        {
            InitializeComponent();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

    }
}
