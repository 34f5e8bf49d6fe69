using System.Windows;

namespace DeviceTool
{
    public partial class App : Application
    {
        /// <summary>
        /// The command line: computer, filter word, normalview|advancedview.
        /// </summary>
        public static string[] mArgs;

        protected override void OnStartup(StartupEventArgs e)
        {
            mArgs = e.Args;
            base.OnStartup(e);
        }
    }
}
