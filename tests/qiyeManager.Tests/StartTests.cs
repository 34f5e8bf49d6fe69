/*
 * Checks FormMain as the App fixture started it, using the AtStart snapshot of its title, size,
 * fields, selected page and tabs. It then covers saving settings, the upgrade file panel, the
 * local address and broadcast switch, the log, starting a new instance, and pressing a device
 * button when no rows are listed. The restart test builds a second FormMain on the UI thread and
 * loads it from the same INI through reflection. Tests that flip check boxes or filters put them
 * back in finally blocks, because the form is shared with the other classes in the collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace qiyeManager.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly App app;

        public StartTests(App app)
        {
            this.app = app;
        }

        [Fact]
        public void StartOpensTheTitledWindowWithTheSavedSettingsAndSearches()
        {
            // AtStart holds values read at startup: the window title equals the name and starts
            // with qiyeManager, and the width is 1300.
            Assert.StartsWith("qiyeManager", app.AtStart["name"]);
            Assert.Equal(app.AtStart["name"], app.AtStart["title"]);
            Assert.StartsWith("1300x", app.AtStart["size"]);
            Assert.Equal("10.1.2.30", app.AtStart["textBoxIP"]);
            Assert.Equal("255.255.255.0", app.AtStart["textBoxMask"]);
            Assert.Equal("10.1.2.1", app.AtStart["textBoxGateway"]);
            Assert.Equal("10.1.2.2", app.AtStart["textBoxDNS"]);
            Assert.Equal("factory-ap", app.AtStart["textBoxWifiName"]);
            Assert.Equal("ap-secret", app.AtStart["textBoxWifiPswd"]);
            // The firmware path sits under the work folder.
            Assert.Equal(Path.Combine(app.Work, "fw", "Z8516A_1.0.9.bin"), app.AtStart["textFilePath"]);
            // Light, volume and white LED are joined with "|" so they can be compared in one line.
            Assert.Equal("60|70|30", app.AtStart["textLight"] + "|" + app.AtStart["textVolume"] + "|" + app.AtStart["textLedW"]);
            Assert.Equal("127.0.0.9;", app.AtStart["textBoxIgnoreDeviceIpList"]);
            // The type list keeps one type per line.
            Assert.Equal("Z8516A\r\nZ518B", app.AtStart["textBoxDeviceTypeList"]);
            Assert.Equal("个性设置", app.AtStart["page"]);
            // The loopback address is among the local addresses found.
            Assert.Contains("127.0.0.1", app.AtStart["ips"].Split(','));
            // the search at start reached the devices through the local broadcast address, port 7030
            Assert.Equal(2, app.Rows().Length);
            // no licence file: the licensed pages are not shown
            string[] pages = app.AtStart["pages"].Split(',');
            // With no licence file only the unlicensed tabs, such as upgrade, appear.
            Assert.Contains("tabPageUpgrade", pages);
            foreach (string licensed in new[] { "tabPageDeviceID", "tabPagePrint", "tabPageQiye", "tabPageCard", "tabPageMac" })
            {
                Assert.DoesNotContain(licensed, pages);
            }
        }

        [Fact]
        public void SettingsAreSavedAndBackAfterARestart()
        {
            app.SetText("textBoxDeviceTypeList", "Z8516A\r\nZ518B\r\nZ9000");
            app.SetText("textBoxIgnoreLocalIpList", "10.9.9.9;");
            // Saving the filter writes the type list to the INI with its lines joined by <#>.
            app.Press("buttonFilterSave_Click");
            app.Check();
            app.SetChecked("checkBoxAuto", true);
            app.SetText("textBoxDNS", "10.1.2.3");
            // Pressing set-net stores the auto flag and the DNS field; the check boxes and the tab
            // change are written as they change, as the INI checks show.
            app.Press("buttonSetNet_Click");
            app.SetChecked("checkBoxAll", true);
            app.SetChecked("checkBoxAutoNewest", true);
            app.SetChecked("checkBoxMD5", true);
            // Switching tabs saves the page name.
            app.Ui(() => ((TabControl)app.Field("tabMain")).SelectedTab = (TabPage)app.Field("tabPageDebug"));
            try
            {
                Assert.Equal("Z8516A<#>Z518B<#>Z9000", app.IniValue("过滤", "可见设备类型列表"));
                Assert.Equal("True", app.IniValue("网络配置", "自动获取"));
                Assert.Equal("True", app.IniValue("设备管理", "全选"));
                Assert.Equal("True", app.IniValue("升级", "自动最新"));
                Assert.Equal("True", app.IniValue("升级", "MD5校验"));
                Assert.Equal("调试", app.IniValue("tabMain", "page"));

                // A second FormMain built on the UI thread gets iniFileName set to the same INI
                // and has ini_load_func invoked, so its fields show what a restart would load.
                string restarted = app.Ui(() =>
                {
                    FormMain again = new FormMain();
                    typeof(FormMain).GetField("iniFileName", App.All).SetValue(again, app.Ini);
                    typeof(FormMain).GetMethod("ini_load_func", App.All).Invoke(again, null);
                    Func<string, Control> c = name => (Control)typeof(FormMain).GetField(name, App.All).GetValue(again);
                    return string.Join("|", c("textBoxDeviceTypeList").Text, c("textBoxIgnoreLocalIpList").Text, ((CheckBox)c("checkBoxAuto")).Checked,
                        c("textBoxDNS").Text, ((CheckBox)c("checkBoxAll")).Checked, ((CheckBox)c("checkBoxAutoNewest")).Checked,
                        ((CheckBox)c("checkBoxMD5")).Checked, ((TabControl)c("tabMain")).SelectedTab.Text);
                });
                // The type list comes back with line breaks, and the tab is compared by its text.
                Assert.Equal("Z8516A\r\nZ518B\r\nZ9000|10.9.9.9;|True|10.1.2.3|True|True|True|调试", restarted);
            }
            finally
            {
                // The check boxes go back off, while the other fields keep the saved values.
                app.SetChecked("checkBoxAll", false);
                app.SetChecked("checkBoxAutoNewest", false);
                app.SetChecked("checkBoxMD5", false);
                app.SetChecked("checkBoxAuto", false);
            }
        }

        [Fact]
        public void UpgradeFileShowsItsInformationAndAutoNewestPicksTheNewestFile()
        {
            // Files are named type_version; the .pkg file and the file with another prefix are
            // there to be passed over.
            string dir = Path.Combine(app.Work, "fwinfo");
            Directory.CreateDirectory(dir);
            string chosen = Path.Combine(dir, "Z8516A_2.0.0.bin");
            File.WriteAllText(chosen, "0123456789");
            File.WriteAllText(Path.Combine(dir, "Z8516A_2.0.0.pkg"), "other extension");
            File.WriteAllText(Path.Combine(dir, "Q1234B_9.9.9.bin"), "other prefix");
            // Sleeping over a second makes the newest file's write time later even at whole-second
            // resolution.
            Thread.Sleep(1100);
            File.WriteAllText(Path.Combine(dir, "Z8516A_2.1.0.bin"), "newest");

            app.Press("bnScan_Click", null, chosen);
            Assert.Equal(chosen, app.Text("textFilePath"));
            Assert.Equal("Z8516A_2.0.0.bin", app.Text("label28FwName"));
            // The label shows the write time and the size: ten characters give "10.00 bytes".
            Assert.Equal(File.GetLastWriteTime(chosen).ToString("yyyy-MM-dd HH:mm:ss") + " (10.00 bytes)", app.Text("labelFileModifyTime"));
            app.SetChecked("checkBoxMD5", true);
            // The MD5 shows up once the check box is on, hence the wait.
            App.WaitFor(() => app.Text("labelMD5") == "781e5e245d69b566979b86e28d23f2c7");
            app.SetChecked("checkBoxMD5", false);

            app.Check();
            app.SetChecked("checkBoxAutoNewest", true);
            try
            {
                // With auto-newest on, the update switches to Z8516A_2.1.0.bin in place of the
                // chosen 2.0.0 file and raises no message.
                Assert.Empty(app.Press("buttonUpdate_Click"));
                Assert.EndsWith("Z8516A_2.1.0.bin", app.Text("textFilePath"));

                // A folder that does not exist gives the match-failure message.
                app.SetText("textFilePath", Path.Combine(app.Work, "nothing", "Z8516A_1.bin"));
                Assert.StartsWith("文件名自动匹配失败", Assert.Single(app.Press("buttonUpdate_Click")));
            }
            finally
            {
                app.SetChecked("checkBoxAutoNewest", false);
                app.SetText("textFilePath", chosen);
            }
        }

        [Fact]
        public void LocalAddressBroadcastSwitchLogAndNewInstance()
        {
            // Picking the loopback entry shows it in label_IP and points endpoint at it on
            // SERVER_RECV_PORT.
            app.Ui(() => ((ComboBox)app.Field("comboBoxIP")).SelectedItem = "127.0.0.1");
            Assert.Equal("127.0.0.1", app.Text("label_IP"));
            Assert.Equal(new IPEndPoint(IPAddress.Parse("127.0.0.1"), FormMain.SERVER_RECV_PORT), app.Ui(() => app.Field("endpoint")));

            // Each double click toggles bGlobalBroadcastEnable in the INI and colours the label
            // blue when it is on and black when it is off.
            app.Press("label_IP_DoubleClick");
            Assert.Equal("true", app.IniValue("G_NET", "bGlobalBroadcastEnable"));
            Assert.Equal(System.Drawing.Color.Blue, app.Ui(() => ((Label)app.Field("label_IP")).ForeColor));
            app.Press("label_IP_DoubleClick");
            Assert.Equal("false", app.IniValue("G_NET", "bGlobalBroadcastEnable"));
            Assert.Equal(System.Drawing.Color.Black, app.Ui(() => ((Label)app.Field("label_IP")).ForeColor));

            app.Search();
            Assert.NotEqual("", app.Text("textBoxLog"));
            app.Press("buttonCleanLog_Click");
            Assert.Equal("", app.Text("textBoxLog"));

            // The process ids are taken before the press, so only instances started by buttonEXE
            // are killed afterwards.
            int[] before = Instances();
            app.Press("buttonEXE_Click");
            App.WaitFor(() => Instances().Except(before).Any(), 20000);
            foreach (int pid in Instances().Except(before))
            {
                Process.GetProcessById(pid).Kill();
            }
        }

        private static int[] Instances()
        {
            // Every numeric folder under /proc is a process, and its cmdline is read and matched;
            // a process that ends during the scan throws and is skipped.
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit))
                .Where(d => { try { return File.ReadAllText("/proc/" + d + "/cmdline").Contains("qiyeManager.exe"); } catch (Exception) { return false; } })
                .Select(int.Parse).ToArray();
        }

        [Fact]
        public void ADeviceButtonWithAnEmptyListSendsNothing()
        {
            string types = app.Text("textBoxDeviceTypeList");
            // No device matches "nothing", so the search leaves no rows.
            app.SetText("textBoxDeviceTypeList", "nothing");
            try
            {
                app.Search(0);
                int logged = app.Device(App.Dev1).LogLines().Length;
                Assert.Equal(new[] { "设备列表为空" }, app.Press("bnTestScreen_Click"));
                Thread.Sleep(300);
                // After 300 ms dev1's log has no new line, so nothing was sent.
                Assert.Equal(logged, app.Device(App.Dev1).LogLines().Length);
            }
            finally
            {
                // The type list comes back, and a search restores both rows.
                app.SetText("textBoxDeviceTypeList", types);
                app.Search();
            }
        }
    }
}
