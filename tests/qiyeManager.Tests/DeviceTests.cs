/*
 * Drives FormMain through the shared App fixture and checks the results in the form and on the two
 * Device objects. Tests set controls, call handlers by name with Press, then check list rows, tab
 * and text box contents, INI values, returned messages, and each device's State map and log lines.
 * The constructor picks dev1 and dev2 and runs a search, so every test starts with both rows
 * listed. Form state carries over between tests, so a test that changes a filter, check box or
 * input puts it back afterwards. Press returns the messages raised while the handler ran, and
 * App.Expect(n) collects n messages that arrive afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using Xunit;

namespace qiyeManager.Tests
{
    /// <summary>qiyeManager's device jobs, through FormMain against the device stand-in.</summary>
    [Collection("app")]
    public class DeviceTests
    {
        /// <summary>
        /// One App is shared by every class in the "app" collection, and xUnit runs that
        /// collection's tests one at a time, so the form, the devices and the work folder are the
        /// same across all of them.
        /// </summary>
        private readonly App app;
        private readonly Device dev1, dev2;

        /// <summary>
        /// Runs before each test; the fresh search makes the rows reflect whatever an earlier test
        /// did to a device's server, id or firmware.
        /// </summary>
        public DeviceTests(App app)
        {
            this.app = app;
            dev1 = app.Device(App.Dev1);
            dev2 = app.Device(App.Dev2);
            app.Search();
        }

        /// <summary>
        /// Reads under a lock on the Device itself. A key the device never received gives null,
        /// which tests use to show that a command skipped an unchecked device, as with dev1's ssid
        /// or door.
        /// </summary>
        private static string State(Device d, string key)
        {
            lock (d) return d.State.TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>
        /// Matches on a substring, so a prefix such as "switch camera, id=" plus the id also finds
        /// lines that carry more text after it.
        /// </summary>
        private static bool Logged(Device d, string command)
        {
            return d.LogLines().Any(l => l.Contains(command));
        }

        [Fact]
        public void SearchShowsEachDeviceFiltersSelectsAndSorts()
        {
            foreach (Device d in new[] { dev1, dev2 })
            {
                // Row columns run id, firmware, hardware, address, mac, server, port, password,
                // change id; Single also fails if an id shows up in two rows.
                Assert.Equal(new[] { d.Id, d.FwVer, d.Hardware, d.Address, d.Mac, d.Server, d.Port, d.Password, d.ChangeId }, app.Rows().Single(r => r[0] == d.Id));
            }
            // The first tab's title carries the row count.
            Assert.Equal("设备列表(2)", app.Text("tabPage1"));

            // checked ids stay checked across searches
            app.Check(App.Dev2);
            // The new search rebuilds the rows yet keeps dev2 checked and dev1 unchecked.
            app.Search();
            Assert.True(app.Ui(() => app.Row(App.Dev2).Checked));
            Assert.False(app.Ui(() => app.Row(App.Dev1).Checked));

            // select-all, with an ignored device address grey and unchecked
            string ignored = app.Text("textBoxIgnoreDeviceIpList");
            // The current ignore list is kept in ignored and put back further down; each entry
            // ends with a semicolon.
            app.SetText("textBoxIgnoreDeviceIpList", dev2.Address + ";");
            // With select-all on, the search checks dev1 but leaves the ignored dev2 unchecked and
            // grey; turning select-all off unchecks dev1 again without a search.
            app.SetChecked("checkBoxAll", true);
            app.Search();
            Assert.True(app.Ui(() => app.Row(App.Dev1).Checked));
            Assert.False(app.Ui(() => app.Row(App.Dev2).Checked));
            Assert.Equal(System.Drawing.Color.Gray, app.Ui(() => app.Row(App.Dev2).ForeColor));
            app.SetChecked("checkBoxAll", false);
            Assert.False(app.Ui(() => app.Row(App.Dev1).Checked));
            app.SetText("textBoxIgnoreDeviceIpList", ignored);

            // the device-type filter hides other types
            string types = app.Text("textBoxDeviceTypeList");
            // Only dev2 matches this type, so it is the single row left and the title count drops
            // to one.
            app.SetText("textBoxDeviceTypeList", "z518b");
            app.Search(1);
            Assert.Equal(App.Dev2, app.Rows()[0][0]);
            Assert.Equal("设备列表(1)", app.Text("tabPage1"));
            app.SetText("textBoxDeviceTypeList", types);
            // The saved type list goes back, and a search brings both rows back for the steps
            // below.
            app.Search();

            // selecting a row fills the server and serial fields
            app.Ui(() =>
            {
                // Focused and Selected are set on the UI thread. The form fills the fields after
                // that, so the wait on textOldSerial comes before they are read.
                ListViewItem row = app.Row(App.Dev2);
                row.Focused = true;
                row.Selected = true;
            });
            App.WaitFor(() => app.Text("textOldSerial") == App.Dev2);
            // The id lands in both textBoxDeviceID and textBoxDeviceSerial, next to dev2's server,
            // port and password.
            Assert.Equal(new[] { dev2.Server, dev2.Port, dev2.Password, App.Dev2, App.Dev2 },
                new[] { "textBoxServerAddr", "textBoxServerPort", "textBoxPsw", "textBoxDeviceID", "textBoxDeviceSerial" }.Select(app.Text));

            // a column click sorts the rows by that column, a second click reverses
            app.Press("DeviceListView_ColumnClick", new ColumnClickEventArgs(3));
            // Column 3 is the address: the first click sorts ascending with dev1 first, and the
            // second click reverses the order.
            Assert.Equal(new[] { dev1.Address, dev2.Address }, app.Rows().Select(r => r[3]));
            app.Press("DeviceListView_ColumnClick", new ColumnClickEventArgs(3));
            Assert.Equal(new[] { dev2.Address, dev1.Address }, app.Rows().Select(r => r[3]));
        }

        /// <summary>
        /// Only dev1 is checked, so only its row should take the new server, port and password, and
        /// dev2 keeps its own server.
        /// </summary>
        [Fact]
        public void ServerSettingsReachTheCheckedDevices()
        {
            app.Check(App.Dev1);
            app.SetText("textBoxServerAddr", "cloud.example.test");
            app.SetText("textBoxPsw", "newpw");
            app.SetText("textBoxServerPort", "9443");
            Assert.Empty(app.Press("buttonSetServer_Click"));
            // The row changes only once the device has taken the settings, hence the wait; columns
            // 5 to 7 are server, port and password.
            App.WaitFor(() => app.Rows().Any(r => r[0] == App.Dev1 && r[5] == "cloud.example.test" && r[6] == "9443" && r[7] == "newpw"));
            Assert.NotEqual("cloud.example.test", dev2.Server);

            app.SetText("textBoxPsw", "");
            // One empty field is enough for the handler to refuse with a message.
            Assert.Equal(new[] { "设置内容为空" }, app.Press("buttonSetServer_Click"));
        }

        /// <summary>
        /// Both devices get a static address. Then dev2 alone is switched to DHCP and given WiFi,
        /// and empty WiFi fields are refused.
        /// </summary>
        [Fact]
        public void NetworkAndWifiSettingsReachTheCheckedDevices()
        {
            app.Check(App.Dev1, App.Dev2);
            // With checkBoxAuto off the handler sends a fixed address, which the device records as
            // dhcp "0".
            app.SetChecked("checkBoxAuto", false);
            app.SetText("textBoxIP", "10.1.2.44");
            app.Press("buttonSetNet_Click");
            App.WaitFor(() => State(dev2, "ip") == "10.1.2.44" && State(dev2, "dhcp") == "0" && State(dev1, "ip") == "10.1.2.44");
            // The DNS value was not typed in this test; it comes from what textBoxDNS already
            // held.
            Assert.Equal("10.1.2.2", State(dev1, "dns"));

            // Checking dev2 alone means the DHCP and WiFi commands below reach only dev2.
            app.Check(App.Dev2);
            app.SetChecked("checkBoxAuto", true);
            app.Press("buttonSetNet_Click");
            App.WaitFor(() => State(dev2, "dhcp") == "1");
            // checkBoxAuto goes back off so later tests see it unset.
            app.SetChecked("checkBoxAuto", false);

            app.SetText("textBoxWifiName", "line-3");
            app.SetText("textBoxWifiPswd", "wifi-pw");
            app.Press("buttonWifiSet_Click");
            App.WaitFor(() => State(dev2, "ssid") == "line-3" && State(dev2, "pswd") == "wifi-pw");
            Assert.Null(State(dev1, "ssid"));
            app.SetText("textBoxWifiPswd", "");
            // With a name set but no password the password message appears, and with both empty
            // the name message appears, so the name is checked first.
            Assert.Equal(new[] { "WiFi密码为空" }, app.Press("buttonWifiSet_Click"));
            app.SetText("textBoxWifiName", "");
            Assert.Equal(new[] { "WiFi名称为空" }, app.Press("buttonWifiSet_Click"));
        }

        /// <summary>
        /// Starting burn-in turns the button to its stop label, keeps dev1's screen open and
        /// switches its camera again and again until the button is pressed a second time.
        /// </summary>
        [Fact]
        public void BurnInStartsAndSwitchesTheCameraUntilStopped()
        {
            app.Check(App.Dev1);
            app.Press("bnBurnScreen_Click");
            Assert.Equal("停止", app.Text("bnBurnScreen"));
            App.WaitFor(() => State(dev1, "screen") == "screen always open");
            // The first switch may take a while, hence the 8000 ms limit.
            App.WaitFor(() => Logged(dev1, "switch camera, id=" + App.Dev1), 8000);
            Assert.Contains("切换Sensor0", app.Text("textBoxBurnLog"));
            app.Press("bnBurnScreen_Click");
            Assert.Equal("开始", app.Text("bnBurnScreen"));
            // The 500 ms pause lets a switch already under way finish before counting. The count
            // must then stay the same over the next 5.5 s, which proves the cycle stopped only if
            // that span is longer than the gap between switches.
            Thread.Sleep(500);
            int switches = dev1.LogLines().Count(l => l.Contains("switch camera"));
            Thread.Sleep(5500);
            Assert.Equal(switches, dev1.LogLines().Count(l => l.Contains("switch camera")));
            // dev2 was never checked, so its screen key stays unset.
            Assert.Null(State(dev2, "screen"));
        }

        [Fact]
        public void BurnInPageCommandsChangeTheDevices()
        {
            app.Check(App.Dev2);
            app.SetText("textBoxBtLockMac", "11:22:33:44:55:66");
            app.SetText("textBox_BodyRadar", "22:33:44:55:66:77");
            app.SetText("textBox_BodyRadar2", "33:44:55:66:77:88");
            // Each entry is a handler name, a State key and the value expected after that handler
            // runs. Order matters: pressing buttonAlarm twice gives "0" then "1", pressing
            // buttonLedWRGB twice gives "1" then "0", and the lock reset clears the bound MAC to
            // "".
            var steps = new List<Tuple<string, string, string>>
            {
                Tuple.Create("buttonReset_Click", "device reset", "1"),
                Tuple.Create("buttonReboot_Click", "device reboot", "1"),
                Tuple.Create("bnTestScreen_Click", "screen", "screen always open"),
                Tuple.Create("buttonOpenAutoScreen_Click", "screen", "screen audo close"),
                Tuple.Create("buttonScreenSaver_Click", "screen", "screenSaver"),
                Tuple.Create("bntestSensor0_Click", "camera", "0"),
                Tuple.Create("bnTestDoorOpen_Click", "door", "1"),
                Tuple.Create("bnTestCloseDoor_Click", "door", "0"),
                Tuple.Create("buttonLedW_Click", "led white", "1"),
                Tuple.Create("buttonLedR_Click", "led red", "1"),
                Tuple.Create("buttonLedG_Click", "led green", "1"),
                Tuple.Create("buttonLedWRGB_Click", "led wrgb", "1"),
                Tuple.Create("buttonLedWRGB_Click", "led wrgb", "0"),
                Tuple.Create("buttonAlarm_Click", "alarm", "0"),
                Tuple.Create("buttonAlarm_Click", "alarm", "1"),
                Tuple.Create("buttonAlarmOFF_Click", "alarm", "0"),
                Tuple.Create("buttonAlarmON_Click", "alarm", "1"),
                Tuple.Create("buttonBtMacBind_Click", "connect blelock", "11:22:33:44:55:66"),
                Tuple.Create("BTIN_LOCK_RESET_Click", "connect blelock", ""),
                Tuple.Create("btn_bodyradar_Click", "set bodychk", "22:33:44:55:66:77"),
                Tuple.Create("btn_bodyradar2_Click", "set bodychk2", "33:44:55:66:77:88"),
            };
            foreach (var step in steps)
            {
                List<string> messages = app.Press(step.Item1);
                // The state changes after the handler returns, so the test waits for the device
                // instead of asserting at once.
                App.WaitFor(() => State(dev2, step.Item2) == step.Item3);
                // The lock reset is the only step that raises a message, its confirmation; every
                // other step must raise none.
                Assert.Equal(step.Item1 == "BTIN_LOCK_RESET_Click" ? new[] { "确定要重置锁信息！" } : new string[0], messages);
            }
            // After the last alarm step the alarm button's label is in its on state.
            Assert.Equal("防拆报警(开)", app.Text("buttonAlarm"));
            string burnLog = app.Text("textBoxBurnLog");
            // The burn log gets a line for each kind of action, some of them with the device id.
            foreach (string line in new[] { "复位设备,设备ID= " + App.Dev2, "重启设备", "开门,设备ID:" + App.Dev2, "关门", "开白灯", "全关灯", "连接蓝牙锁", "锁信息重置", "连接体感雷达-2" })
            {
                Assert.Contains(line, burnLog);
            }
            // dev1 stayed unchecked, so no door command reached it.
            Assert.Null(State(dev1, "door"));

            Assert.NotEmpty(dev2.LogLines());
            // Clearing the log empties dev2's log lines, which the test confirms by waiting for
            // zero.
            app.Press("bnClearLog_Click");
            App.WaitFor(() => dev2.LogLines().Length == 0);
        }

        /// <summary>
        /// Each value goes out through a button or through Enter in its box, lands in the device
        /// State and is written to the INI under the personal settings section.
        /// </summary>
        [Fact]
        public void LightVolumeAndWhiteLedAreSetAndSaved()
        {
            app.Check(App.Dev1);
            app.SetText("textLight", "55");
            app.Press("bnLightSet_Click");
            App.WaitFor(() => State(dev1, "set hpi light") == "55");
            Assert.Equal("55", app.IniValue("个性设置", "屏幕亮度"));

            app.SetText("textVolume", "40");
            // Enter in the text box sends the value the same way the button does.
            app.Press("textVolume_KeyDown", new KeyEventArgs(Keys.Return));
            App.WaitFor(() => State(dev1, "volume") == "40");
            Assert.Equal("40", app.IniValue("个性设置", "音量"));

            app.SetText("textLedW", "20");
            app.Press("textLedW_KeyDown", new KeyEventArgs(Keys.Return));
            App.WaitFor(() => State(dev1, "set led light white") == "20");
            Assert.Equal("20", app.IniValue("个性设置", "白光灯亮度"));

            app.SetText("textLight", "101");
            // 101 is above the 0-100 range, so it is refused with a message and the INI keeps 55;
            // textLight is set back to 55 afterwards.
            Assert.Equal(new[] { "输入范围 0-100" }, app.Press("textLight_KeyDown", new KeyEventArgs(Keys.Return)));
            Assert.Equal("55", app.IniValue("个性设置", "屏幕亮度"));
            app.SetText("textLight", "55");
        }

        [Fact]
        public void DeviceLogLandsInTheLogPage()
        {
            app.Check(App.Dev1);
            // A fresh light value leaves a known line in the device log to search for.
            app.SetText("textLight", "65");
            app.Press("bnLightSet_Click");
            App.WaitFor(() => State(dev1, "set hpi light") == "65");
            app.Press("bnGetDeviceLog_Click");
            // The log page fills with the device's reply, which begins with the get-log response
            // header for dev1.
            App.WaitFor(() => app.Text("txDeviceLog").StartsWith("ActResp: get log id=" + App.Dev1));
            Assert.Contains("Factory: set hpi light, id=" + App.Dev1 + " light=65", app.Text("txDeviceLog"));
        }

        [Fact]
        public void DebugPageCapturesDownloadsPicturesAndFetchesLogs()
        {
            app.Check(App.Dev1, App.Dev2);
            // Capture works on one device only, so with two devices checked it is refused.
            Assert.Equal(new[] { "抓图功能只针对单个设备" }, app.Press("buttonCaptureScreen_Click"));

            app.Check(App.Dev2);
            app.Press("buttonCaptureScreen_Click");
            app.Press("buttonCaptureScreen_Click");
            // Two presses make two pictures on dev2, and their keys are the file names expected
            // after download.
            App.WaitFor(() => dev2.Pictures.Count == 2);
            string[] names = dev2.Pictures.Select(p => p.Key).ToArray();
            // The download raises nothing at once; its two messages, one for the pictures found
            // and one for the count of 2 downloaded, come afterwards.
            Assert.Empty(app.Press("buttonGetPic_Click"));
            List<string> messages = app.Expect(2);
            Assert.StartsWith("设备中找到图片", messages[0]);
            Assert.Contains("本次一共下载了2张图片", messages[1]);
            // The files land in capturePic under the work folder, one per picture, under the
            // device's names.
            Assert.Equal(names.OrderBy(n => n), Directory.GetFiles(Path.Combine(app.Work, "capturePic")).Select(Path.GetFileName).OrderBy(n => n));

            app.Press("buttonGetPic_Click");
            // A second download right after reports that there is nothing captured to fetch.
            Assert.Equal(new[] { "您好像没有抓图，请先抓图" }, app.Expect(1));

            app.Check(App.Dev1, App.Dev2);
            messages = app.Press("buttonGetLogs_Click");
            Assert.StartsWith("log已抓取", Assert.Single(messages));
            // Each device yields its own set of logs, under a folder named by its id. dev1 gives
            // sofia.log, dev2 gives logcat_d.log, and both give last, crash and crash_kernel logs.
            // Every file must contain the startHttp line.
            foreach (var file in new[] { App.Dev1 + "/last.log", App.Dev1 + "/sofia.log", App.Dev1 + "/crash.log", App.Dev1 + "/crash_kernel.log",
                App.Dev2 + "/last.log", App.Dev2 + "/logcat_d.log", App.Dev2 + "/crash.log", App.Dev2 + "/crash_kernel.log" })
            {
                Assert.Contains("Factory: startHttp", File.ReadAllText(Path.Combine(app.Work, "log", file)));
            }
        }

        [Fact]
        public void FirmwareUpgradeReachesEveryCheckedDevice()
        {
            string file = Path.Combine(app.Work, "fw", "Z8516A_3.1.4.bin");
            // The 1,500,000 bytes are i*7 cut to a byte, so the content is not uniform and a block
            // sent out of order or dropped makes the arrays differ.
            byte[] firmware = Enumerable.Range(0, 1500000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(file, firmware);
            app.SetText("textFilePath", file);
            app.Check(App.Dev1, App.Dev2);
            Assert.Empty(app.Press("buttonUpdate_Click"));
            // Column 1 shows the completion text for both rows when the upgrade is done; 20 s
            // allows for the transfer.
            App.WaitFor(() => app.Rows().Count(r => r[1] == "更新完成") == 2, 20000);
            Assert.Equal(firmware, dev1.Firmware);
            Assert.Equal(firmware, dev2.Firmware);
            app.Search();
            // After a new search both rows show 3.1.4, the version in the file name.
            Assert.All(app.Rows(), r => Assert.Equal("3.1.4", r[1]));
        }

        [Fact]
        public void LicensedPagesWorkBehindTheLicenceCheck()
        {
            // enterprise WeChat: the device's echo is shown
            app.Check(App.Dev1);
            // The qiye command goes to the id in textBoxDeviceSerial.
            app.SetText("textBoxDeviceSerial", App.Dev1);
            app.SetText("txSecreteNo", "sec123");
            app.SetText("txQRURL", "https://qr.example.test/a");
            app.Press("BnSet_Click");
            // The device's echo arrives later as one message, read with Expect(1).
            Assert.StartsWith("Factory: set qiye_info, id=" + App.Dev1 + " serete=sec123", Assert.Single(app.Expect(1)));
            Assert.Equal("https://qr.example.test/a", State(dev1, "url"));

            // settings reset over TCP 12100
            dev1.Server = "changed.example.test";
            Assert.Equal(new[] { "设置成功" }, app.Press("bnClearSet_Click"));
            // Server was changed first so that the reset can be seen putting the default back.
            Assert.Equal("iot.example.test", dev1.Server);

            // card numbers set and read back
            app.SetText("txAddNo", "12");
            app.SetText("txDelNo", "3");
            app.Press("bnSetCardID_Click");
            App.WaitFor(() => State(dev1, "addNo") == "12");
            // The fields are cleared so the values read back can only come from the device.
            app.SetText("txAddNo", "");
            app.SetText("txDelNo", "");
            app.Press("bnGetCardID_Click");
            App.WaitFor(() => app.Text("txAddNo") == "12" && app.Text("txDelNo") == "3");
        }

        [Fact]
        public void MacBurnTakesTheNextUnusedMacAndRefusesABurntOne()
        {
            // Three MACs, one per line; with textBoxMac empty, each burn takes the next one not
            // yet used.
            File.WriteAllText(Path.Combine(app.Work, "mac.txt"), "0A:1B:2C:00:01:00\r\n0A:1B:2C:00:01:01\r\n0A:1B:2C:00:01:02\r\n");
            app.Check(App.Dev2);
            app.SetText("textBoxMac", "");
            foreach (string mac in new[] { "0A:1B:2C:00:01:00", "0A:1B:2C:00:01:01" })
            {
                Assert.Empty(app.Press("burnmac_Click"));
                // The reply names the device and the MAC it was given.
                Assert.Equal(new[] { "ActResp: set device mac sn:" + App.Dev2 + " mac=" + mac }, app.Expect(1));
                // sn-mac.txt and sn.txt sit in the current directory, not the work folder; the
                // record is written after the reply, so the test waits for it.
                App.WaitFor(() => File.Exists("sn-mac.txt") && File.ReadAllText("sn-mac.txt").Contains(mac));
                Assert.Equal(mac, dev2.Mac);
            }
            // Each burn appends the device id and a line break to sn.txt, so two burns leave it
            // there twice.
            Assert.Equal(App.Dev2 + "\r\n" + App.Dev2 + "\r\n", File.ReadAllText("sn.txt"));

            // A MAC typed in lower case is recorded in upper case, as the wait below shows.
            app.SetText("textBoxMac", "0a:1b:2c:00:02:00");
            app.Press("burnmac_Click");
            app.Expect(1);
            App.WaitFor(() => File.ReadAllText("sn-mac.txt").Contains("0A:1B:2C:00:02:00"));
            // Burning the same MAC again is refused with a message naming it.
            Assert.Equal(new[] { "这个mac地址已经烧过了:0A:1B:2C:00:02:00" }, app.Press("burnmac_Click"));
            // Emptying the box puts the next burn back on the list.
            app.SetText("textBoxMac", "");
        }
    }
}
