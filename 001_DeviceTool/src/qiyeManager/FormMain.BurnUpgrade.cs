/*
 * Drives factory testing of networked devices from the form: door, LED, alarm, camera, screen and
 * reset commands, plus firmware upgrade and serial registration. Most handlers loop over the
 * checked rows of deviceListview, build a plain-text "Factory: ..." command containing the row's
 * device ID, encode it with the system default code page and pass it to UDPSend. Firmware upgrade
 * instead opens one TCP socket per checked device and hands it to a reading thread and an upgrade
 * thread. Serial registration reads user and code from the encrypted key file that
 * bnSaveKeyFile/bnLoadKeyFile produce and place, signs a sorted query string with MD5, and checks
 * the signature on the reply.
 */
using module_lib;
using zdDeviceTool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.IO;

namespace qiyeManager
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Sends a door-open command (value=1) to every checked device and writes one burn-log line
        /// per device.
        /// </summary>
        private void bnTestDoorOpen_Click(object sender, EventArgs e)
        {
            // Only an empty list is rejected; a list with rows but none checked passes this check
            // and sends nothing.
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    // The device ID is read from whichever column currently holds columnDeviceID,
                    // so reordering columns does not break it; for ID 1234 the text is "Factory:
                    // test door, id=1234 value=1".
                    string sendStr = "Factory: test door, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=1";
                    // Encoding.Default is the machine's ANSI code page, so the bytes sent depend
                    // on system locale settings.
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    LogBurn("开门,设备ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// Same as the door-open handler but sends value=0, the close command.
        /// </summary>
        private void bnTestCloseDoor_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: test door, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    LogBurn("关门,设备ID:" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }
        /// <summary>
        /// Toggles the shared tamper-alarm state and pushes it to every checked device; unlike most
        /// handlers it has no empty-list check, so with no rows only the button label changes.
        /// </summary>
        private void buttonAlarm_Click(object sender, EventArgs e)
        {
            // Cycles iAlarmOnOff between 0 and 1: 0 becomes 1 and 1 becomes 0. The field keeps its
            // value between clicks, so the label and the next command follow the last click.
            iAlarmOnOff = (++iAlarmOnOff)%2;
            buttonAlarm.Text = "防拆报警" + (iAlarmOnOff !=0 ? "(开)" : "（关）");
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    // For ID 1234 with the alarm on, this produces "Factory: set alarm, id=1234
                    // alarm=1 over".
                    string sendStr = "Factory: set alarm, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " alarm=" + iAlarmOnOff + " over";
                    Console.WriteLine("发送:" + sendStr);
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }


        /// <summary>
        /// Toggles the white LED on the checked devices; the button's BackColor holds the on/off
        /// state, Silver for off and White for on.
        /// </summary>
        private void buttonLedW_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            int iOnOff = 0;
            // The state is read from the button color before it is changed, so any other code that
            // recolors this button also changes what the next click sends.
            if (buttonLedW.BackColor == Color.Silver)
            {
                iOnOff = 1;
                buttonLedW.BackColor = Color.White;
                // The red and green buttons are set back to their off colors here, but no off
                // commands are sent for those LEDs.
                buttonLedR.BackColor = Color.MistyRose;
                buttonLedG.BackColor = Color.DarkSeaGreen;
            }
            else
            {
                iOnOff = 0;
                buttonLedW.BackColor = Color.Silver;
                buttonLedR.BackColor = Color.MistyRose;
                buttonLedG.BackColor = Color.DarkSeaGreen;
            }
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr ;
                    if (iOnOff==1)
                    {
                        // value=1 turns the white LED on and value=0 turns it off; the log line
                        // records the same choice per device.
                        sendStr = "Factory: test led white, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=1";
                        LogBurn("开白灯,设备id" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    else
                    {
                        sendStr = "Factory: test led white, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                         LogBurn("关白灯,设备id"+ lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }
        /// <summary>
        /// Toggles the red LED; MistyRose on buttonLedR means off, Red means on. The white and
        /// green buttons are recolored to off without sending commands for them.
        /// </summary>
        private void buttonLedR_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            int iOnOff = 0;
            // Any color other than MistyRose, for example Red after an earlier click, is treated
            // as on, so this click sends value=0.
            if (buttonLedR.BackColor == Color.MistyRose)
            {
                iOnOff = 1;
                buttonLedW.BackColor = Color.Silver;
                buttonLedR.BackColor = Color.Red;
                buttonLedG.BackColor = Color.DarkSeaGreen;
            }
            else
            {
                iOnOff = 0;
                buttonLedW.BackColor = Color.Silver;
                buttonLedR.BackColor = Color.MistyRose;
                buttonLedG.BackColor = Color.DarkSeaGreen;
            }

            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr;
                    if (iOnOff==1)
                    {
                        sendStr = "Factory: test led red, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=1";
                        LogBurn("开红灯,设备id" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    else
                    {
                        sendStr = "Factory: test led red, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                         LogBurn("关红灯,设备id"+ lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }
        /// <summary>
        /// Toggles the green LED; DarkSeaGreen means off and Lime means on, with the same
        /// single-LED command pattern as the white and red handlers.
        /// </summary>
        private void buttonLedG_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            int iOnOff = 0;
            // Only DarkSeaGreen counts as off; after the all-LED handler has set Lime, this click
            // sends value=0.
            if (buttonLedG.BackColor == Color.DarkSeaGreen)
            {
                iOnOff = 1;
                buttonLedW.BackColor = Color.Silver;
                buttonLedR.BackColor = Color.MistyRose;
                buttonLedG.BackColor = Color.Lime;
            }
            else
            {
                iOnOff = 0;
                buttonLedW.BackColor = Color.Silver;
                buttonLedR.BackColor = Color.MistyRose;
                buttonLedG.BackColor = Color.DarkSeaGreen;
            }

            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr;
                    if (iOnOff==1)
                    {
                        sendStr = "Factory: test led green, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=1";
                        LogBurn("开绿灯,设备id"+ lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    else
                    {
                        sendStr = "Factory: test led green, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                        LogBurn("关绿灯,设备id" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// Switches all LEDs at once. This button's FlatStyle, not a color, holds the state:
        /// Standard means off and System means on.
        /// </summary>
        private void buttonLedWRGB_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            int iOnOff = 0;
            // Going on paints all three single-LED buttons in their on colors and going off paints
            // them in their off colors, so the single-LED handlers then read a state that matches
            // this command.
            if (buttonLedWRGB.FlatStyle == System.Windows.Forms.FlatStyle.Standard)
            {
                iOnOff = 1;
                buttonLedWRGB.FlatStyle = System.Windows.Forms.FlatStyle.System;
                buttonLedW.BackColor = Color.White;
                buttonLedR.BackColor = Color.Red;
                buttonLedG.BackColor = Color.Lime;
            }
            else
            {
                iOnOff = 0;
                buttonLedWRGB.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                buttonLedW.BackColor = Color.Silver;
                buttonLedR.BackColor = Color.MistyRose;
                buttonLedG.BackColor = Color.DarkSeaGreen;
            }

            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr;
                    if (iOnOff==1)
                    {
                        sendStr = "Factory: test led wrgb, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=1";
                        LogBurn("全开灯,设备id" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    else
                    {
                        sendStr = "Factory: test led wrgb, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                        LogBurn("全关灯,设备id" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        private void buttonAdd2BurnList_Click(object sender, EventArgs e)
        {
           
        }

        private void buttonAdd2BurnList_KeyPress(object sender, KeyPressEventArgs e)
        {
           
        }

        /// <summary>
        /// Sends the "screen audo close" command to every checked device. No empty-list check and
        /// no logging are done.
        /// </summary>
        private void buttonCancelScreenOpen_Click(object sender, EventArgs e)
        {
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: screen audo close, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// Sends switch camera value=1 to every checked device and logs each command to the console
        /// and the general log.
        /// </summary>
        private void buttonSensor1_Click(object sender, EventArgs e)
        {
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: switch camera, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=1";
                    Console.WriteLine("发送:" + sendStr);
                    Log("发送:" + sendStr);
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// Starts or stops the burn-in run. The button text "开始"/"停止" is the run state, and
        /// m_bSensorThreadRun is a flag shared with code outside this file.
        /// </summary>
        private void bnBurnScreen_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            // This line is logged on every click, so stopping a run also writes the start message.
            LogBurn("老化日志, 开始老化, Sensor切换间隔5s");
            // The flag is set to true before the branch is chosen; the stop branch then clears it
            // again, which leaves it false after a stop.
            m_bSensorThreadRun = true;
            if (bnBurnScreen.Text == "开始")
            {
                bnBurnScreen.Text = "停止";
                // The device list is locked while a run is active, so the set of checked devices
                // cannot change until stop or reset.
                deviceListview.Enabled = false;
                      //发送监听
                    foreach (ListViewItem lvi in deviceListview.Items)
                    {
                        if (lvi.Checked)
                        {
                            // Start only sends "screen always open" to each checked device;
                            // nothing else in this handler repeats or schedules commands.
                            string sendStr = "Factory: screen always open, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                            Console.WriteLine("发送:" + sendStr);
                            LogBurn("老化日志：屏幕常亮,设备ID= " + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                            byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                            UDPSend(sendBytes, sendBytes.Length);
                        }
                    }                    
            }
            else
            {
                // Stop restores the button text, clears the run flag and re-enables the sensor-0
                // button and the device list.
                bnBurnScreen.Text = "开始";
                m_bSensorThreadRun = false;
                bntestSensor0.Enabled = true;
                deviceListview.Enabled = true;
            }
        }

        /// <summary>
        /// Ends any burn-in run in the same way as the stop branch above, except the burn button's
        /// text is left unchanged, and then sends a device reset command to every checked device.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            m_bSensorThreadRun = false;
            bntestSensor0.Enabled = true;
            deviceListview.Enabled = true;
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: device reset, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + sendStr);
                    LogBurn("老化日志：复位设备,设备ID= " + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }

        }

        /// <summary>
        /// Sends switch camera value=0 to every checked device, logging to the console, the general
        /// log and the burn log.
        /// </summary>
        private void bntestSensor0_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: switch camera, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                    Console.WriteLine("发送:" + sendStr);
                    Log("发送:" + sendStr);
                    LogBurn("屏幕切换,设备ID=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// 把整数转化为4个字节放入数组
        /// </summary>
        /// <param name="value">整数</param>
        /// <param name="arrayBuff">ArrayList对象</param>
        private void intToBytesToArray(int value, ref ArrayList arrayBuff)
        {
            // Splits the int in big-endian order, most significant byte first: 0x01020304 gives 01
            // 02 03 04, and -1 gives FF FF FF FF.
            byte[] src = new byte[4];
            src[0] = (byte)((value >> 24) & 0xFF);
            src[1] = (byte)((value >> 16) & 0xFF);
            src[2] = (byte)((value >> 8) & 0xFF);
            src[3] = (byte)(value & 0xFF);
            for (int i = 0; i < 4; i++)
            {
                // The bytes are appended to the caller's list as boxed byte objects, after
                // whatever it already holds.
                arrayBuff.Add(src[i]);
            }
        }

        /// <summary>
        /// Frames a text message for a TCP stream as a 2-byte length, an optional 1-byte type
        /// prefix, then the message bytes, and writes the whole frame in one call.
        /// </summary>
        public void SendMsg(String msgs, BinaryWriter bw,TcpClient tcpClient, int type = 0)
        {
            try{
                byte[] msgByte = Encoding.Default.GetBytes(msgs);
                // type 0 sends no prefix. Types 1 to 4 each map to a fixed byte from the switch,
                // and any other non-zero type still adds one byte, left at 0.
                if (type != 0)
                {
                    byte[] typeByte = new byte[1];
                    switch(type)
                    {
                        case 1:typeByte[0] = 49; break;
                        case 2:typeByte[0] = 52; break;
                        case 3:typeByte[0] = 51; break;
                        case 4:typeByte[0] = 50; break;
                    }
                    msgByte = typeByte.Concat(msgByte).ToArray();
                }
                // The length counts the header's own 2 bytes and is written in BitConverter's
                // machine byte order. For "abc" with type 0 it is 5, giving 05 00 61 62 63 on a
                // little-endian machine, and with type 1 it is 6.
                byte[] BufByte = BitConverter.GetBytes((Int16)(msgByte.Length + 2)).Concat(msgByte).ToArray();
                // When the writer is null nothing is sent and no error is raised. Exceptions from
                // encoding or writing are caught and printed to the console, so the caller gets no
                // failure signal.
                if (bw !=null && tcpClient.Connected)
                {
                    bw.Write(BufByte);
                    bw.Flush();
                }
            }catch(Exception ex){
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Returns full paths of up to count files in the folder, newest creation time first. A
        /// count larger than the file total returns them all.
        /// </summary>
        private string[] GetLatestFiles(string Path, int count)
        {
            return Directory.GetFiles(Path)
                   .Select(f => new
                   {
                       f,
                       fi = new FileInfo(f)
                   })
                   .OrderByDescending(c => c.fi.CreationTime)
                   .Select(c => c.fi.FullName).Take(count).ToArray();
        }
        /// <summary>
        /// Finds the most recently created file in dir that matches an optional extension and an
        /// optional name prefix. Returns null when the folder is missing or nothing matches.
        /// </summary>
        private static FileTimeInfo GetLatestFileTimeInfo(string dir, string ext, string prefix_head)
        {
            List<FileTimeInfo> lfs = new List<FileTimeInfo>();
            DirectoryInfo di = new DirectoryInfo(dir);
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles();
                foreach (FileInfo fi in fis)
                {
                    // An empty ext or prefix_head means that filter is skipped; both empty accept
                    // every file. The extension compare is case-insensitive and includes the
                    // leading dot, as FileInfo.Extension and Path.GetExtension both return it. The
                    // prefix compare uses StartsWith as written.
                    if ((string.IsNullOrEmpty(ext) && string.IsNullOrEmpty(prefix_head)) ||
                        (string.IsNullOrEmpty(prefix_head) && fi.Extension.ToUpper() == ext.ToUpper()) ||
                        (string.IsNullOrEmpty(ext) && fi.Name.StartsWith(prefix_head)) ||
                        (fi.Extension.ToUpper() == ext.ToUpper() && fi.Name.StartsWith(prefix_head)))
                    {
                        lfs.Add(new FileTimeInfo()
                        {
                            FileName = fi.Name,
                            FileCreateTime = fi.CreationTime
                        });
                    }
                }
            }
            // Sorting ascending and taking the last item picks the newest file. Among files with
            // the same creation time, the one enumerated last wins.
            return lfs.OrderBy(x => x.FileCreateTime).LastOrDefault();
        }
        /// <summary>
        /// Looks for a newer firmware file next to the one in textFilePath: same folder, same
        /// extension and same first six characters of the name. Returns 0 after writing the chosen
        /// file's path back into the text box, or -1 if it does not.
        /// </summary>
        private int AutoUpdateCurrentFwPathFunc()
        {
            int ret = -1;
            string strBinPathOld = textFilePath.Text;
            string strFN = "#null";

            string fileDirectoryName, fileName, fileNameWithoutExtension, fileExtension, fileNamePrefix;

            fileDirectoryName = Path.GetDirectoryName(strBinPathOld);
            fileName = Path.GetFileName(strBinPathOld);
            fileNameWithoutExtension = Path.GetFileNameWithoutExtension(strBinPathOld);
            fileExtension = Path.GetExtension(strBinPathOld);
            // The current file name must be at least six characters long, or Substring throws. For
            // "AB1234_v2.bin" the prefix is "AB1234".
            fileNamePrefix = fileName.Substring(0, 6); //取前缀


            // The chosen file is the newest by creation time, not by modification time or by
            // version in the name.
            FileTimeInfo CreateTimeFile = GetLatestFileTimeInfo(fileDirectoryName, fileExtension, fileNamePrefix);
            if (CreateTimeFile != null)
            {
                strFN = CreateTimeFile.FileName;
                Console.WriteLine("文件名：{0} \n 创建时间：{1}", CreateTimeFile.FileName, CreateTimeFile.FileCreateTime);
                if (strFN != strBinPathOld)
                {
                    // The new path is rebuilt from the old folder plus the bare file name returned
                    // by GetLatestFileTimeInfo.
                    textFilePath.Text = fileDirectoryName + @"\" + strFN;
                    ret = 0;
                }
            }
            else
            {
                Console.WriteLine("文件夹中没有指定扩展名的文件!");
            }

            return ret;

        }

        /// <summary>
        /// Formats a byte count with two decimals in the largest fitting unit, using 1024 steps. A
        /// negative size gives the plain string "0".
        /// </summary>
        private static string GetFileSize(long filesize)
        {
            try
            {
                if (filesize < 0)
                    return "0";

                // For example, 1536 gives "1.50 KB", 500 gives "500.00 bytes", and 3221225472
                // gives "3.00 GB".
                if (filesize >= 1024 * 1024 * 1024)//Size >= 1GB
                    return string.Format("{0:0.00} GB", (double)filesize / (1024 * 1024 * 1024));
                else if (filesize >= 1024 * 1024)//Size >= 1MB
                    return string.Format("{0:0.00} MB", (double)filesize / (1024 * 1024));
                else if (filesize >= 1024)//Size >= 1KB
                    return string.Format("{0:0.00} KB", (double)filesize / 1024);
                else
                    return string.Format("{0:0.00} bytes", filesize);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Starts a firmware upgrade on every checked device. It validates the list and the file,
        /// optionally switches to the newest matching file, shows file details, saves the path, and
        /// then opens one connection and thread pair per device.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }

            if (textFilePath.Text.Length == 0)
            {
                MessageBox.Show("升级文件路径为空，请选择目标文件");
                return;
            }

            // Auto-selection runs before the existence check, so the check below applies to the
            // path it may have written.
            if (checkBoxAutoNewest.Checked)
            {
                if (AutoUpdateCurrentFwPathFunc() != 0)
                {
                    MessageBox.Show("文件名自动匹配失败，请重新选择文件！\r\n  " + textFilePath.Text, "自动选择提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            if (File.Exists(textFilePath.Text) == false)
            {
                MessageBox.Show("文件路径不存在！\r\n  " + textFilePath.Text);
                return;
            }

            FileInfo fileInfo = new FileInfo(textFilePath.Text);
            // Shows the file's last write time in local time plus its size from GetFileSize, for
            // example "2024-01-01 12:00:00 (1.50 MB)".
            labelFileModifyTime.Text = fileInfo.LastWriteTimeUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") + " (" + GetFileSize(fileInfo.Length) + ")";

            if (checkBoxMD5.Checked)
            {
                labelMD5.Text = GetMD5HashFromFile(textFilePath.Text);
            }

            // The button is disabled here and this handler never re-enables it; that is left to
            // other code.
            buttonUpdate.Enabled = false;
            Thread.Sleep(10);

            lastPath = "";
            // The chosen path is stored under section "升级", key "文件路径" in iniFileName, so it can
            // be read back later.
            IniFunc.setString("升级", "文件路径", textFilePath.Text, iniFileName);

            // Every device gets its own connection and threads, and all of them upgrade from the
            // same file path.
            for (int i = 0; i < deviceListview.CheckedItems.Count; i++)
            {
                string strDeviceIP = deviceListview.CheckedItems[i].SubItems[deviceListview.Columns.IndexOf(columnIP)].Text;
                string strSerial = deviceListview.CheckedItems[i].SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text;
                StartUpdateThread(strDeviceIP, strSerial);
            }

        }

        /// <summary>
        /// Connects a TCP socket to the device and starts two background threads that share it: one
        /// runs ThreadTCPReading and the other runs ThreadTCPUpgrade. Background threads do not
        /// keep the process alive when the form closes.
        /// </summary>
        private void StartUpdateThread(string strDeviceIP, string strSerial)
        {
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // IPAddress.Parse is outside the try, so a malformed IP in the list throws to the
            // caller.
            EndPoint point = new IPEndPoint(IPAddress.Parse(strDeviceIP), FormMain.SERVER_SEND_PORT);
            try
            {
                // Connect blocks the UI thread until it succeeds or fails. A failure is only
                // printed, and both threads below still start with the unconnected socket.
                client.Connect(point);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            Thread theadTCPReading = new Thread(new ParameterizedThreadStart(ThreadTCPReading));
            theadTCPReading.IsBackground = true;
            theadTCPReading.Start(client);

            Thread threadTCPUpgrade = new Thread(new ParameterizedThreadStart(ThreadTCPUpgrade));
            // The upgrade thread receives the socket, the file path read now from the text box,
            // and the device serial in one object, because ParameterizedThreadStart accepts a
            // single argument.
            UpgradeThreadPack upgradeThreadPack = new UpgradeThreadPack();
            upgradeThreadPack.client = client;
            upgradeThreadPack.filepath = textFilePath.Text;
            upgradeThreadPack.serial = strSerial;
            threadTCPUpgrade.IsBackground = true;
            threadTCPUpgrade.Start(upgradeThreadPack);
        }
        /// <summary>
        /// Sends "device log clear" to every checked device and logs each command; no empty-list
        /// check is done.
        /// </summary>
        private void bnClearLog_Click(object sender, EventArgs e)
        {
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: device log clear, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + sendStr);
                    
                    Log("发送:" + sendStr);
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// Sends the same "screen audo close" command text as buttonCancelScreenOpen_Click to every
        /// checked device.
        /// </summary>
        private void buttonOpenAutoScreen_Click(object sender, EventArgs e)
        {
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    string sendStr = "Factory: screen audo close, id=" + lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                    UDPSend(sendBytes, sendBytes.Length);
                }
            }
        }

        /// <summary>
        /// Sends the screenSaver command using CheckedItems rather than checking each row.
        /// </summary>
        private void buttonScreenSaver_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            for (int i = 0; i < deviceListview.CheckedItems.Count; i++)
            {
                string sendStr = "Factory: screenSaver, id=" + deviceListview.CheckedItems[i].SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                byte[] sendBytes = Encoding.Default.GetBytes(sendStr);
                UDPSend(sendBytes, sendBytes.Length);
                // The break ends the loop after the first checked device, so only that device
                // receives the command.
                break;
            }
        }

        /// <summary>
        /// Joins the pairs as key=value separated by "&amp;", in the dictionary's enumeration order
        /// and without URL-encoding. For {a:1, b:2} it returns "a=1&amp;b=2", and null returns "".
        /// </summary>
        static public string http_build_query(Dictionary<string, string> dict = null)
        {
            if (dict == null)
            {
                return "";
            }
            string retStr = string.Empty;

            foreach (var p in dict)
            {
                retStr += p.Key + "=" + p.Value + "&";
            }
            // Removes the trailing "&". An empty dictionary leaves retStr empty, and this
            // Substring then throws.
            retStr = retStr.Substring(0, retStr.Length - 1);
            return retStr;
        }

        /// <summary>
        /// Requests a new serial for the long serial typed in, signs the request with the stored
        /// user and code, and shows the returned serial only after the reply's hash has been
        /// checked.
        /// </summary>
        private void bnGetSerial_Click(object sender, EventArgs e)
        {

            String longserial = textOldSerial.Text;
            if (longserial.Length == 0)
            {
                MessageBox.Show("设备序列号为空");
                return;
            }
            // An empty result means the key file could not be read; ReadFromKeyFile has already
            // shown the message.
            string strKey = ReadFromKeyFile();
            if (strKey.Length == 0)
            {
                return;
            }
            // The decrypted key text is expected to be JSON with "user" and "code" entries, as
            // written by bnSaveKeyFile_Click.
            Dictionary<string, object> userAndCode = m_serializer.Deserialize<Dictionary<string, object>>(strKey);


            Dictionary<string, string> data = new Dictionary<string, string>();

            //获取序列号
            data["type"] = "1";
            data["serial"] = longserial;
            // Seconds since 1970-01-01, computed from DateTime.Now.
            data["time"] = (Convert.ToInt64((DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)).ToString();
            data["user"] = userAndCode["user"].ToString();
            data["code"] = userAndCode["code"].ToString();

            // Keys are sorted before joining, so the signed string is code, serial, time, type,
            // user in that order. This relies on the rebuilt dictionary enumerating in insertion
            // order.
            string strMsg = http_build_query(data.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value));
            // The code value is masked before logging. The length check matters because Replace
            // with an empty search string throws.
            Log("strSha: " + (data["code"].Length > 0 ? strMsg.Replace(data["code"], "***") : strMsg));
            MD5 sMD5 = MD5.Create();
            byte[] msgBytes = System.Text.Encoding.Default.GetBytes(strMsg);
            byte[] hashBytes = sMD5.ComputeHash(msgBytes);

            String strHash = null;
            // The hash is written as lowercase hex, two characters per byte, giving 32 characters
            // for MD5.
            foreach (byte b in hashBytes)
            {
                strHash += b.ToString("x2");
            }
            // The hash is added after signing, so it is not part of its own input; the request
            // still carries the code field.
            data["hash"] = strHash;

            string checkResult = Routine.RegisterDevice(data);
            Log("strReply:" + checkResult);
            Dictionary<string, object> reply = m_serializer.Deserialize<Dictionary<string, object>>(checkResult);

            // Any reply code other than 20000 ends the request silently, and the new-serial box is
            // left unchanged.
            if ((int)reply["code"] != 20000)
            {
                return;
            }

            Dictionary<string, object> data2 = (Dictionary<string, object>)reply["data"];
            Dictionary<string, string> verify_data = new Dictionary<string, string>();
            verify_data["serial"] = data2["serial"].ToString();
            verify_data["time"] = data2["time"].ToString();
            verify_data["code"] = userAndCode["code"].ToString();
            verify_data["longserial"] = longserial;
            verify_data["user"] = userAndCode["user"].ToString();
            // The reply is checked by rebuilding a signed string from the returned serial and time
            // plus the local code, long serial and user. Sorted, the key order is code,
            // longserial, serial, time, user.
            string strMsg2 = http_build_query(verify_data.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value));

            byte[] verifyBytes = System.Text.Encoding.Default.GetBytes(strMsg2);
            byte[] verifyHashBytes = sMD5.ComputeHash(verifyBytes);

            String strVerifyHash = null;
            foreach (byte b in verifyHashBytes)
            {
                strVerifyHash += b.ToString("x2");
            }

            // If the reply hash does not match, both hashes are logged and the serial is not
            // shown.
            if (data2["hash"].ToString() != strVerifyHash)
            {
                Log("requesthash:" + data2["hash"].ToString());
                Log("verifyhash:" + strVerifyHash);
                return;
            }
            else
            {
                Log("verify succese ");
            }

            textNewSerial.Text = data2["serial"].ToString();


        }

        /// <summary>
        /// Writes a key file by serializing user and code to JSON, encrypting it with AesEncrypt
        /// and m_strKey, and saving the result as UTF-8 bytes. Any existing file at that name is
        /// replaced.
        /// </summary>
        private void bnSaveKeyFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog ofd = new SaveFileDialog();
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                Dictionary<string, string> userAndCode = new Dictionary<string, string>();
                userAndCode["user"] = textKeyUser.Text;
                userAndCode["code"] = textKeyCode.Text;
                string strKey = m_serializer.Serialize(userAndCode);
                strKey = AesEncrypt(strKey, m_strKey);
                BinaryWriter binWriter = new BinaryWriter(new FileStream(ofd.FileName, FileMode.Create));

                byte[] bytes = Encoding.UTF8.GetBytes(strKey);
                binWriter.Write(bytes);
                binWriter.Close();

                MessageBox.Show("生成成功");
            }
        }

        /// <summary>
        /// Reads ./key.hex from the current working directory and returns its AesDecrypt result
        /// under m_strKey.
        /// </summary>
        private string ReadFromKeyFile()
        {
            try
            {
                BinaryReader binReader = new BinaryReader(new FileStream("./key.hex", FileMode.Open));
                // At most 2048 bytes are read, so a longer key file is cut off before decryption.
                Byte[] readBuf = binReader.ReadBytes(2048);
                string str = Encoding.UTF8.GetString(readBuf);
                binReader.Close();
                return AesDecrypt(str, m_strKey);
            }catch(FileNotFoundException ex)
            {
                MessageBox.Show("请添加密匙文件," + ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Installs a key file by copying the chosen .hex file to ./key.hex, replacing any previous
        /// one; ReadFromKeyFile reads from that fixed path.
        /// </summary>
        private void bnLoadKeyFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;//该值确定是否可以选择多个文件
            dialog.Title = "请选择密匙文件";
            dialog.Filter = "密匙文件(*.hex)|*.hex";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string file = dialog.FileName;
                if (File.Exists(file))
                {
                    File.Copy(file, "./key.hex", true);
                    MessageBox.Show("装载成功");
                }
            }
        }

        /// <summary>
        /// Appends a line "deviceID:result message" to the update result box. A separator is added
        /// only between entries, so the text never starts with an empty line.
        /// </summary>
        private void AddDeviceIDUpdateListAddItem(string strResult, string strMsg, string strDeviceID)
        {
            if (textUpdateDeviceIDList.Text.Length == 0)
            {
                textUpdateDeviceIDList.Text += strDeviceID + ":" + strResult + " " + strMsg;
            }
            else
            {
                textUpdateDeviceIDList.Text += "\r\n" + strDeviceID + ":" + strResult + " " + strMsg;
            }
            return;
        }
        /// <summary>
        /// Clears the result box, then for each checked device either calls SetNewDeviceID or
        /// records a failure saying the firmware does not support ID changes.
        /// </summary>
        private void bnWrite2Device_Click(object sender, EventArgs e)
        {
            textUpdateDeviceIDList.Text = "";
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            //发送监听
            foreach (ListViewItem lvi in deviceListview.Items)
            {
                if (lvi.Checked)
                {
                    // Only a ChangeID cell equal to 1 counts as supported, and an empty cell is
                    // treated as not supported. Non-numeric text makes Convert.ToInt32 throw and
                    // stops the loop.
                    if (lvi.SubItems[deviceListview.Columns.IndexOf(columnChangeID)].Text.Length > 0 && Convert.ToInt32(lvi.SubItems[deviceListview.Columns.IndexOf(columnChangeID)].Text) == 1)
                    {
                        SetNewDeviceID(lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                    else
                    {
                        AddDeviceIDUpdateListAddItem("失败", "该设备不支持修改ID,请升级固件", lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                    }
                }
            }
        }
    }
}
