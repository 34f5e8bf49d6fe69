/*
 * Code-behind for an about dialog: OK closes it with a true result, and clicking the license text
 * reveals four hidden license controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeviceTool
{
    public partial class AboutDlgBox : Window
    {

        public AboutDlgBox()
        {
            InitializeComponent();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void TextBlockLicense_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LabelLic1.Visibility = Visibility.Visible;
            TextBoxLic1.Visibility = Visibility.Visible;
            TextBoxLic2.Visibility = Visibility.Visible;
            TextBoxLic3.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Raises Click on the main window's menu item so its own handler runs; the cast throws if
        /// the main window is not a MainWindow.
        /// </summary>
        private void TextBlockMoreTools_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MenuItemMoreTools.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }

    }
}
