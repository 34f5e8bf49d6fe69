/*
 * Entry point: enables visual styles, then runs FormMain as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace qiyeManager
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FormMain());
        }
    }
}
