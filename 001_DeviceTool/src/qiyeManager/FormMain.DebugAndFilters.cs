/*
 * Event handlers for the main form that send text commands over UDP to devices checked in the
 * device list, pull log files from devices over HTTP, and save filter, network and upgrade
 * settings to the INI file named by iniFileName. Each command handler reads a row's device ID
 * cell, builds a string of the form "Factory: <command>, id=<ID> ... over", encodes it with the
 * system default encoding and hands the bytes to UDPSend. Some handlers act on every checked row
 * and some stop at the first one. Shared form state set here includes the ignore and type filter
 * strings, bGlobalBroadcastEnable, iAlarmOnOff, sGlobelLocalIP and endpoint.
 */
using module_lib;
using System;
using System.Reflection;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Drawing;
using System.Net.Http;

namespace qiyeManager
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Asks one device to take a screenshot. The guard below requires exactly one checked row.
        /// </summary>
        void buttonCaptureScreen_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }



            // Counting checked rows, not rows, so two checked devices are rejected even when the
            // list has many items.
            if (deviceListview.CheckedItems.Count != 1)
            {
                MessageBox.Show("抓图功能只针对单个设备");
                return;
            }
            // With the guard above, this loop runs once; the return inside ends the handler after
            // the single send.
            for (int i = 0; i < deviceListview.CheckedItems.Count; i++)
            {

                string buf = "Factory: captureScreen, id=" + deviceListview.CheckedItems[i].SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                Console.WriteLine("发送:" + buf);
                byte[] sendbuf = Encoding.Default.GetBytes(buf);
                UDPSend(sendbuf, sendbuf.Length);
                return;
            }

        }

        /// <summary>
        /// Sends the picture request only to the first checked row in list order, because the
        /// return inside the loop ends the handler after one send.
        /// </summary>
        private void buttonGetPic_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }

            // downloadPicNum is reset before the request is sent.
            downloadPicNum = 0;
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: getPic, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + buf);
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);
                    UDPSend(sendbuf, sendbuf.Length);
                    return;
                }

            }
        }

        /// <summary>
        /// For each checked device whose type cell matches a known family, asks it over UDP to
        /// start an HTTP server, then downloads four log files into ./log/&lt;ID&gt;/. At the end
        /// it reports how many devices were handled.
        /// </summary>
        void buttonGetLogs_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }

            downloadPicNum = 0;
            // Collects one "ID\r\n" entry per device whose logs were fetched. Its line count feeds
            // the final message.
            string logList = "";
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: startHttp, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + buf);
                    string type = lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceType)].Text;
                    // IndexOf must return a value above zero, so a match at position 0 is not
                    // counted. The type text needs at least one character before "8516", and the
                    // same holds for "518" below.
                    if (type.IndexOf("8516") > 0)
                    {
                        byte[] sendbuf = Encoding.Default.GetBytes(buf);
                        UDPSend(sendbuf, sendbuf.Length);
                        // The 500 ms pause comes after the startHttp command and before the first
                        // download, and the 100 ms pauses space out the downloads. All of them
                        // block the UI thread.
                        System.Threading.Thread.Sleep(500);
                        // Files are read from port 45623 on the row's IP. Each one is saved under
                        // a folder named by the device ID, so logs from different devices do not
                        // overwrite each other.
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/var/sd/last.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/last.log");
                        System.Threading.Thread.Sleep(100);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/var/sd/sofia.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/sofia.log");
                        System.Threading.Thread.Sleep(100);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/var/sd/crash.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/crash.log");
                        System.Threading.Thread.Sleep(100);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/var/sd/crash_kernel.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/crash_kernel.log");
                        logList = logList + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "\r\n";
                        // Logs a wildcard path pointing at the device's log folder, not the list
                        // of files that were fetched.
                        Log(Directory.GetCurrentDirectory() + "\\log\\" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "\\" + "*.log");
                    }
                    else if (type.IndexOf("518") > 0)
                    {
                        // This family uses the same startHttp command and timing as the branch
                        // above, but reads most logs from /data instead of /var/sd.
                        byte[] sendbuf = Encoding.Default.GetBytes(buf);
                        UDPSend(sendbuf, sendbuf.Length);
                        System.Threading.Thread.Sleep(500);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/data/last.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/last.log");
                        System.Threading.Thread.Sleep(100);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/data/logcat_d.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/logcat_d.log");
                        System.Threading.Thread.Sleep(100);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/data/crash.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/crash.log");
                        System.Threading.Thread.Sleep(100);
                        HttpDownload("Http://" + lvi.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ":45623/var/sd/crash_kernel.log", "./log/" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "/crash_kernel.log");
                        logList = logList + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "\r\n";
                        Log("Get Logs:\r\n " + Directory.GetCurrentDirectory() + "\\log\\" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + "\\" + "*.log");
                    }
                    else
                    {
                        // An unsupported type gets its own message box and adds nothing to
                        // logList, so the loop goes on with the next checked row.
                        MessageBox.Show("不支持的设备类型：" + type);
                    }

                }

            }

            // Stays empty when no rows were checked or no checked row matched a supported type.
            if (string.IsNullOrWhiteSpace(logList))
            {
                MessageBox.Show("没有符合要抓取的设备");
            }
            else
            {
                // Each entry ends in "\r\n", so splitting on '\n' gives one more piece than there
                // are entries. For "A\r\nB\r\n" the split gives 3 pieces, and the count shown is 3
                // - 1 = 2.
                MessageBox.Show("log已抓取，文件路径：\r\n\r\n" + Directory.GetCurrentDirectory() + "\\log\\\r\nlist[" + (logList.Split(new char[] { '\n' }).Length - 1).ToString() + "]:\r\n" + logList);
            }
        }



        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        private void buttonCleanLog_Click(object sender, EventArgs e)
        {
            textBoxLog.Text = "";
        }

        /// <summary>
        /// Stores the device IP ignore list in lower case on every edit, so the stored copy always
        /// matches the box.
        /// </summary>
        private void textBoxIgnoreDeviceIpList_TextChanged(object sender, EventArgs e)
        {
            sIgnoreDeviceIpList = textBoxIgnoreDeviceIpList.Text.ToLower();
        }

        private void textBoxIgnoreLocalIpList_TextChanged(object sender, EventArgs e)
        {
            // The local IP list is also lowercased. label_IP_Click splits it and compares each
            // piece with dotted IPv4 strings.
            sIgnoreLocalIpList = textBoxIgnoreLocalIpList.Text.ToLower();
        }

        private void textBoxDeviceTypeList_TextChanged(object sender, EventArgs e)
        {
            // The type list is kept with its original case, unlike the two IP lists.
            sDeviceTypeList = textBoxDeviceTypeList.Text;
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {

        }

        private void label26_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The label's colour doubles as the broadcast switch: blue means enabled. A double click
        /// flips the flag and the colour together and saves the new state as "true" or "false"
        /// under section G_NET.
        /// </summary>
        private void label_IP_DoubleClick(object sender, EventArgs e)
        {
            if (label_IP.ForeColor == Color.Blue)
            {
                bGlobalBroadcastEnable = false;
                label_IP.ForeColor = Color.Black;
                IniFunc.setString("G_NET", "bGlobalBroadcastEnable", "false", iniFileName);
            }
            else
            {
                bGlobalBroadcastEnable = true;
                label_IP.ForeColor = Color.Blue;
                IniFunc.setString("G_NET", "bGlobalBroadcastEnable", "true", iniFileName);
            }
        }

        /// <summary>
        /// Line breaks are replaced with "&lt;#&gt;" so each multi-line list fits in a single INI
        /// value.
        /// </summary>
        private void buttonFilterSave_Click(object sender, EventArgs e)
        {
            IniFunc.setString("过滤", "设备IP忽略列表", textBoxIgnoreDeviceIpList.Text.Replace("\r\n", "<#>"), iniFileName);
            IniFunc.setString("过滤", "可见设备类型列表", textBoxDeviceTypeList.Text.Replace("\r\n", "<#>"), iniFileName);
            IniFunc.setString("过滤", "本机IP忽略列表", textBoxIgnoreLocalIpList.Text.Replace("\r\n", "<#>"), iniFileName);
        }

        private void textVolume_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Pressing Enter in the box runs the same code as the matching button. The KeyEventArgs is
        /// passed on as the EventArgs argument, and the two handlers below work the same way.
        /// </summary>
        private void textVolume_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                bnSetVolume_Click(sender, e);
            }
        }


        private void textLight_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                bnLightSet_Click(sender, e);
            }
        }

        private void textLedW_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                bnLightLedW_Click(sender, e);
            }
        }

        /// <summary>
        /// Shows the file's last write time, converted from UTC to local time, with its size. For
        /// example, "2020-01-02 03:04:05 (...)". A missing path shows "无效路径" instead.
        /// </summary>
        void show_file_info()
        {
            if (File.Exists(textFilePath.Text))
            {
                var fi = new FileInfo(textFilePath.Text);
                labelFileModifyTime.Text = fi.LastWriteTimeUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss")
                    + " (" + GetFileSize(fi.Length) + ")";
            }
            else
            {
                labelFileModifyTime.Text = "无效路径";
            }
        }

        /// <summary>
        /// The checkbox state is saved first, so it is stored even when the path check below fails.
        /// </summary>
        private void checkBoxAutoNewest_CheckedChanged(object sender, EventArgs e)
        {
            IniFunc.setString("升级", "自动最新", checkBoxAutoNewest.Checked.ToString(), iniFileName);
            if (checkBoxAutoNewest.Checked)
            {
                // An empty path returns quietly. It is not reported as missing.
                if(textFilePath.Text.Length == 0)
                {
                    return;
                }

                if (!File.Exists(textFilePath.Text))
                {
                    MessageBox.Show("文件路径不存在！\r\n  " + textFilePath.Text);
                    return;
                }
                show_file_info();
            }
            else
            {
                // Unchecking clears the info label but leaves the path text as it is.
                labelFileModifyTime.Text = "";
            }
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            textBoxLog.Text = testLogoString;
        }

        /// <summary>
        /// Each edit to the path refreshes both the file name label and the time and size label. A
        /// path that does not exist shows an empty-or-partial name and the invalid-path text.
        /// </summary>
        private void textFilePath_TextChanged(object sender, EventArgs e)
        {
            label28FwName.Text = Path.GetFileName(textFilePath.Text);
            show_file_info();
        }

        private void tabMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the selected tab's caption, not its index, under section tabMain.
            IniFunc.setString("tabMain", "page", tabMain.SelectedTab.Text, iniFileName);
        }

        private void label28FwName_DoubleClick(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on a null or empty string, so blank names are skipped.
            if (!string.IsNullOrWhiteSpace(label28FwName.Text))
            {
                Clipboard.SetText(label28FwName.Text);
            }
        }

        /// <summary>
        /// Clears m_bSensorThreadRun and re-enables the sensor button and the list, then sends a
        /// reboot to every checked device and writes a burn-in log entry for each one.
        /// </summary>
        private void buttonReboot_Click(object sender, EventArgs e)
        {
            m_bSensorThreadRun = false;
            bntestSensor0.Enabled = true;
            deviceListview.Enabled = true;


            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string buf = "Factory: device reboot, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + buf);
                    LogBurn("老化日志：重启设备,设备ID= " + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);
                    UDPSend(sendbuf, sendbuf.Length);
                }
            }

        }

        /// <summary>
        /// Rebuilds the local IP choices from the host's DNS entry. Only IPv4 addresses are kept,
        /// and any address named in the local ignore list is left out.
        /// </summary>
        private void label_IP_Click(object sender, EventArgs e)
        {
            IPHostEntry myEntry = Dns.GetHostEntry(Dns.GetHostName());
            if (myEntry != null)
            {
                comboBoxIP.Items.Clear();
                foreach (IPAddress ipa in myEntry.AddressList)
                {
                    if (ipa.AddressFamily == AddressFamily.InterNetwork)
                    {
                        string sLocalIpv4 = ipa.MapToIPv4().ToString();
                        if (!(!string.IsNullOrWhiteSpace(sLocalIpv4) && Array.IndexOf(sIgnoreLocalIpList.Split(new char[] { '\r', '\n', ';', ' ' }), sLocalIpv4) >= 0))
                        {
                            comboBoxIP.Items.Add(ipa.MapToIPv4().ToString());
                        }

                    }
                }
            }
        }

        private void tabPageUpgrade_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the file's MD5 as lowercase hex, two characters per byte, so the 16-byte digest
        /// gives 32 characters.
        /// </summary>
        public string GetMD5HashFromFile(string fileName)
        {
            try
            {
                byte[] retVal;
                // The using block closes the stream once hashing is done, before the hex string is
                // built.
                using (FileStream file = new FileStream(fileName, FileMode.Open))
                {
                    MD5 md5 = new MD5CryptoServiceProvider();
                    retVal = md5.ComputeHash(file);
                }

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message holds the original
                // message. The caller in checkBoxMD5_CheckedChanged shows that message as the
                // result.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }

        /// <summary>
        /// Saves the checkbox state, then hashes the chosen file on a background task so large
        /// files do not freeze the form.
        /// </summary>
        private void checkBoxMD5_CheckedChanged(object sender, EventArgs e)
        {
            IniFunc.setString("升级", "MD5校验", checkBoxMD5.Checked.ToString(), iniFileName);

            if (checkBoxMD5.Checked)
            {
                if (textFilePath.Text.Length == 0)
                {
                    return;
                }

                if (!File.Exists(textFilePath.Text))
                {
                    MessageBox.Show("文件路径不存在！\r\n  " + textFilePath.Text);
                    return;
                }

                labelMD5.Text = "MD5计算中,请稍候...";
                // The path is copied before the task starts, so edits to the box while hashing
                // runs do not change which file is hashed.
                string filePath = textFilePath.Text;
                System.Threading.Thread.Sleep(10);
                // The task is created and then started explicitly. It never touches controls
                // directly.
                System.Threading.Tasks.Task task_upgrade = new System.Threading.Tasks.Task(() =>
                {
                    System.Threading.Thread.Sleep(10);
                    string md5Text;
                    try
                    {
                        md5Text = GetMD5HashFromFile(filePath);
                    }
                    catch (Exception ex)
                    {
                        // On failure, the error message is shown in the MD5 label instead of a
                        // hash.
                        md5Text = ex.Message;
                    }
                    MethodInvoker mi = new MethodInvoker(() =>
                    {
                        labelMD5.Text = md5Text;
                    });

                    // BeginInvoke moves the label update back onto the UI thread, which is the
                    // thread that owns the control.
                    this.BeginInvoke(mi);
                });
                task_upgrade.Start();
            }
            else
            {
                labelMD5.Text = "";
            }
        }

        /// <summary>
        /// Starts another process from the running assembly's file path, opening a second copy of
        /// the tool.
        /// </summary>
        private void buttonEXE_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Assembly.GetExecutingAssembly().Location);
        }

        private void labelFileModifyTime_Click(object sender, EventArgs e)
        {

        }

        private void textBoxServerAddr_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Makes the chosen address the local IP, shows it on the label and rebuilds endpoint from
        /// the broadcast address that GetLocalBroadcastIp derives from it. IPAddress.Parse throws
        /// if that string is not a valid address.
        /// </summary>
        private void comboBoxIP_SelectedIndexChanged(object sender, EventArgs e)
        {
            sGlobelLocalIP = comboBoxIP.Text;
            label_IP.Text = sGlobelLocalIP;
            endpoint = new IPEndPoint(IPAddress.Parse(GetLocalBroadcastIp(sGlobelLocalIP)), SERVER_RECV_PORT);
        }

        /// <summary>
        /// Requires a device list and non-empty SSID and password. It saves both values to the INI
        /// file, then sends a connect command with them to every checked device.
        /// </summary>
        private void buttonWifiSet_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }


            if (textBoxWifiName.Text == "")
            {

                MessageBox.Show("WiFi名称为空");
                return;
            }

            if (textBoxWifiPswd.Text == "")
            {

                MessageBox.Show("WiFi密码为空");
                return;
            }

            IniFunc.setString("连接WiFi", "WiFiName", textBoxWifiName.Text, iniFileName);
            IniFunc.setString("连接WiFi", "WiFiPswd", textBoxWifiPswd.Text, iniFileName);

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    // The SSID and password are inserted as they are, separated by spaces, between
                    // " ssid=" and " pswd=".
                    string buf = "Factory: connect wifi, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " ssid=" + textBoxWifiName.Text + " pswd=" + textBoxWifiPswd.Text + " over";
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);

                    // The burn-in log records the SSID but not the password.
                    LogBurn("连接WiFi：ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " ssid=" + textBoxWifiName.Text);

                    UDPSend(sendbuf, sendbuf.Length);
                }

            }
        }

        /// <summary>
        /// Sets the state to 1 before building the button text, so the label shows "(开)". The
        /// command with alarm=1 is then sent to every checked device.
        /// </summary>
        private void buttonAlarmON_Click(object sender, EventArgs e)
        {
            iAlarmOnOff = 1;
            buttonAlarm.Text = "防拆报警" + (iAlarmOnOff == 0 ? "（关）" : "(开)");

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: set alarm, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " alarm=" + iAlarmOnOff + " over";
                    Console.WriteLine("发送:" + buf);
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);
                    UDPSend(sendbuf, sendbuf.Length);
                }

            }
        }

        private void buttonAlarmOFF_Click(object sender, EventArgs e)
        {
            // Sets the state to 0 so the label shows "（关）", then sends alarm=0 to every checked
            // device.
            iAlarmOnOff = 0;
            buttonAlarm.Text = "防拆报警" + (iAlarmOnOff == 0 ? "（关）" : "(开)");

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: set alarm, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " alarm=" + iAlarmOnOff + " over";
                    Console.WriteLine("发送:" + buf);
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);
                    UDPSend(sendbuf, sendbuf.Length);
                }

            }
        }

        /// <summary>
        /// Sends the lock MAC to the first checked device only, because of the break after the
        /// send.
        /// </summary>
        private void buttonBtMacBind_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }


            if (textBoxBtLockMac.Text == "")
            {

                MessageBox.Show("蓝牙锁MAC为空");
                return;
            }

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: connect blelock, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " mac=" + textBoxBtLockMac.Text + " over";
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);

                    LogBurn("连接蓝牙锁：ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " blelock_mac=" + textBoxBtLockMac.Text);

                    UDPSend(sendbuf, sendbuf.Length);
                    break;
                }

            }
        }

        /// <summary>
        /// Asks for confirmation once, for the first checked device, and resets the lock only
        /// there. Cancelling ends the loop without sending anything.
        /// </summary>
        private void BTIN_LOCK_RESET_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: retset blelock, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);
                    if (MessageBox.Show("确定要重置锁信息！", "提示", MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        break;
                    }

                    LogBurn("锁信息重置：ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);

                    UDPSend(sendbuf, sendbuf.Length);
                    break;
                }

            }
        }

        /// <summary>
        /// Sends the first radar MAC with the bodychk command to the first checked device only.
        /// </summary>
        private void btn_bodyradar_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }


            if (textBox_BodyRadar.Text == "")
            {

                MessageBox.Show("体感雷达MAC为空");
                return;
            }

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: set bodychk, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " mac=" + textBox_BodyRadar.Text + " over";
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);

                    LogBurn("连接体感雷达-1：ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " blebody_mac=" + textBox_BodyRadar.Text);

                    UDPSend(sendbuf, sendbuf.Length);
                    break;
                }

            }
        }

        /// <summary>
        /// Does the same as the first radar button, but uses the second text box and the bodychk2
        /// command, and is also limited to the first checked device.
        /// </summary>
        private void btn_bodyradar2_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {

                MessageBox.Show("设备列表为空");
                return;
            }


            if (textBox_BodyRadar2.Text == "")
            {

                MessageBox.Show("体感雷达MAC为空");
                return;
            }

            foreach (ListViewItem lvi in deviceListview.Items)
            {
                //获取当前选中行的索引和文本
                if (lvi.Checked)
                {
                    string buf = "Factory: set bodychk2, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " mac=" + textBox_BodyRadar2.Text + " over";
                    byte[] sendbuf = Encoding.Default.GetBytes(buf);

                    LogBurn("连接体感雷达-2：ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " blebody_mac=" + textBox_BodyRadar2.Text);

                    UDPSend(sendbuf, sendbuf.Length);
                    break;
                }

            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on an explicit dispose. The base Form
            // then releases its own resources in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
