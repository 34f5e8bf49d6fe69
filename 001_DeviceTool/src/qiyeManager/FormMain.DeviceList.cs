/*
 * Runs the device tab of a LAN tool that finds devices by UDP broadcast, lists their replies and
 * sends commands to the rows the user has checked. BnSearchDevice_Click clears the list and
 * broadcasts a query. DelReply turns each reply into a list row or a UI action, depending on the
 * reply's prefix. The shared string sDeviceIdSelectList keeps the checked device IDs across a
 * re-search, and sIgnoreDeviceIpList greys out and unchecks listed IPs. FormMain_Load sets the ini
 * path, restores settings, starts the receive and self-test threads and runs the first search.
 * Settings are written back to the ini file as the user changes them.
 */
using module_lib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
namespace qiyeManager
{
    public partial class FormMain : System.Windows.Forms.Form
    {
        // 文件读取
        /// <summary>
        ///  参数：（文件路径）
        ///  参数：string strings 关注字符串
        ///  参数：int option
        ///        int option=0 append=false, key=1读取关键值下一个，key=0则满足key
        ///        int option =1 返回读取的第一行
        ///        int option =2 读最后一行符合条件的
        ///        int option =-1读取最后一行
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="strings"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        static public String FileRead(String Path, String strings, int option)
        {
            // A missing file yields "" for every option, the same result as "no match".
            if (!File.Exists(Path))
            {
                return "";
            }
            using (StreamReader sr = new System.IO.StreamReader(Path))
            {
                String line;
                // Holds the most recent non-empty line; option -1 returns it.
                String lineLast = "";
                // Set by option 0 once a matching line is seen, so the next line read is returned
                // on the following loop pass.
                bool bKey = false;
                while ((line = sr.ReadLine()) != null)
                {
                    // Option 1 returns the first line of the file, even if it is empty. Option 0
                    // returns the line right after the match.
                    if (bKey ==true || option == 1 )
                    {
                        return line;
                    }
                    // A line matches when it occurs inside strings, not the other way round. An
                    // empty line is contained in any string, so it also sets the flag. If the
                    // match is the last line, the loop ends and "" is returned.
                    if (option == 0 && strings.IndexOf(line)>=0)
                    {
                        bKey = true;
                    }

                    // With option -1 and a non-empty strings, reading stops at the first line
                    // found inside strings, before that line is stored. The result is then the
                    // last non-empty line above it. Example: lines "a","b","" and "end" with
                    // strings "end" return "b".
                    if(option == -1 && strings!= "" && strings.IndexOf(line)>=0)
                    {
                        break;
                    }
                    // Option 2 returns the first line that contains strings, tested in the
                    // opposite direction from options 0 and -1.
                    if ( option == 2 && line.IndexOf(strings)>=0)
                    {
                        return line;
                    }
                    if(line != "")
                    {
                        lineLast = line;
                    }
                }
                // Any option other than 0, 1, 2 and -1 reads the whole file and falls through to
                // "".
                if(option == -1)
                {
                    return lineLast;
                }
            }
            return "";
        }

        /// <summary>
        /// 处理UDP接收到的数据
        /// </summary>
        /// <param name="strAddr"></param>
        /// <param name="strCMD"></param>
        private void DelReply(string strAddr, string strCMD)
        {
            // The reply is dispatched on its prefix. IsMatch is unanchored, so a prefix counts
            // wherever it appears in the text. Any unknown reply is shown in a message box.
            string recv_sn_string = strCMD;
            if (Regex.IsMatch(recv_sn_string, "ActResp: yes I am online*"))
            {
                //应答：在线
                Match matchId = Regex.Match(recv_sn_string, "id=[0-9a-z]+");
                // Every key=value field below is split on "=". A value that itself contains "="
                // gives more than two parts and is left empty, the same as a missing field.
                string[] split = { "=" };
                string[] splitID = matchId.Value.Split(split, StringSplitOptions.None);
                string device_id = splitID[1];
                bool bInsert = true;

                //设备列表重复剔除
                foreach (ListViewItem lvitem in deviceListview.Items)
                {
                    // A device already in the list is dropped on its first row, so repeated
                    // replies to one broadcast add only one row per ID.
                    if (device_id == lvitem.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text)
                    {
                        return;
                    }
                }

                //解析服务器
                matchId = Regex.Match(recv_sn_string, "server=[^ ]*");
                // "[^ ]*" takes the value up to the next space, so fields in the reply must be
                // space-separated.
                splitID = matchId.Value.Split(split, StringSplitOptions.None);
                string strServer = "";
                if (splitID.Length == 2)
                    strServer = splitID[1];

                //解析端口
                string strPort = "";
                matchId = Regex.Match(recv_sn_string, "port=[^ ]*");
                splitID = matchId.Value.Split(split, StringSplitOptions.None);
                if (splitID.Length == 2)
                    strPort = splitID[1];

                //解析密码
                string strPswd = "";
                matchId = Regex.Match(recv_sn_string, "password=[^ ]*");
                splitID = matchId.Value.Split(split, StringSplitOptions.None);
                if (splitID.Length == 2)
                    strPswd = splitID[1];

                //解析硬件类型
                string strHardware = "";
                matchId = Regex.Match(recv_sn_string, "Hardware=[^ ]*");
                splitID = matchId.Value.Split(split, StringSplitOptions.None);
                if (splitID.Length == 2)
                {
                    strHardware = splitID[1];
                    // The hardware text is turned into GB2312 bytes, and those bytes are read back
                    // as UTF-8 before display.
                    byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes(strHardware);
                    strHardware = Encoding.GetEncoding("utf-8").GetString(bytes);
                }

                //解析是否可变ID
                string enable_change_id = "";
                matchId = Regex.Match(recv_sn_string, "enable_change_id=[^ ]*");
                splitID = matchId.Value.Split(split, StringSplitOptions.None);
                if (splitID.Length == 2)
                    enable_change_id = splitID[1];

                //解析固件版本
                string fwVer = "";
                matchId = Regex.Match(recv_sn_string, "fwVer=[^ ]*");
                splitID = matchId.Value.Split(split, StringSplitOptions.None);
                if (splitID.Length == 2)
                    fwVer = splitID[1];

                //绘制UI设备列表
                ListViewItem lvi = new ListViewItem(device_id);
                // The sub-items are added in a fixed order: ID, firmware, hardware, IP, MAC,
                // server, port, password, changeable-ID flag. Index 3 below relies on IP being
                // fourth.
                matchId = Regex.Match(recv_sn_string, "mac=[0-9a-zA-Z:]+");
                string[] splitMac = matchId.Value.Split('=');
                lvi.SubItems.Add(fwVer);//软件版本   
                lvi.SubItems.Add(strHardware);//硬件类型

                lvi.SubItems.Add(strAddr);//设备IP
                if (splitMac.Length == 2)
                {
                    // A MAC that begins with 00:01:02 paints the whole row red.
                    if (splitMac[1].StartsWith("00:01:02"))
                    {
                        lvi.BackColor = Color.Red;
                    }
                    lvi.SubItems.Add(splitMac[1]);
                }
                else
                {
                    // A reply without a mac= field still keeps the column order by putting "未知" in
                    // the MAC slot.
                    lvi.SubItems.Add("未知");
                }
                lvi.SubItems.Add(strServer);//设备服务器
                lvi.SubItems.Add(strPort);//端口
                lvi.SubItems.Add(strPswd);//密码
                lvi.SubItems.Add(enable_change_id);//是否可变ID

                //设备列表全选
                if (checkBoxAll.Checked)
                {
                    // With "select all" off, a row is rechecked only if its ID is in
                    // sDeviceIdSelectList. That list was filled by DeviceListview_ItemChecked
                    // before the last re-search. Contains is a plain substring test on that list.
                    lvi.Checked = true;
                }
                else if (!string.IsNullOrWhiteSpace(sDeviceIdSelectList) && sDeviceIdSelectList.Contains(lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text))
                {
                    lvi.Checked = true;
                }
                else
                {
                    lvi.Checked = false;
                }
                //IP过滤的排序
                sIgnoreDeviceIpList = textBoxIgnoreDeviceIpList.Text;
                string strTemp = lvi.SubItems[3].Text + ";";
                if (!string.IsNullOrWhiteSpace(strTemp) && sIgnoreDeviceIpList.Contains(strTemp))
                {
                    lvi.BackColor = Color.LightGray;
                    lvi.ForeColor = Color.Gray;
                    lvi.Checked = false;
                }

                //添加到UI界面
                sDeviceTypeList = textBoxDeviceTypeList.Text;
                // An empty type filter shows every device. Otherwise a device is shown only if its
                // type text, ignoring case, occurs in the filter list. A device with a blank type
                // is then hidden.
                if (string.IsNullOrWhiteSpace(textBoxDeviceTypeList.Text))
                {
                    deviceListview.Items.Add(lvi);
                    m_iListIndex++;
                }
                else if (!string.IsNullOrWhiteSpace(lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceType)].Text) && sDeviceTypeList.ToLower().Contains(lvi.SubItems[deviceListview.Columns.IndexOf(columnDeviceType)].Text.ToLower()))
                {
                    deviceListview.Items.Add(lvi);
                    m_iListIndex++;
                }
                // m_iListIndex counts only the rows actually added, so the tab title shows the
                // visible count and not the number of replies.
                tabPage1.Text = tabPage1_Text + "(" + m_iListIndex.ToString() + ")";
                // The ID-to-IP map is updated even when the type filter keeps the row out of the
                // list.
                mapIDAndIP[device_id] = strAddr;//保存到map表中
            }
            else if (Regex.IsMatch(recv_sn_string, "ActResp: set device id*"))
            {
                // The list is rebuilt right away, before the result is parsed. The old/new serial
                // boxes are cleared so the next ID change starts empty.
                BnSearchDevice_Click(null, null);
                textOldSerial.Text = "";
                textNewSerial.Text = "";
                Match matchOk = Regex.Match(recv_sn_string, "set device id OK");
                // The leading ", " stops this pattern from matching other fields that end in
                // "id=".
                Match matchId = Regex.Match(recv_sn_string, ", id=[^ ]*");
                string[] splitID = matchId.Value.Split('=');
                if (splitID.Length != 2)
                {
                    MessageBox.Show("正则匹配设备ID错误,值=" + matchId.Value);
                    return;
                }
                string device_id = splitID[1];
                if (matchOk.Success)
                {
                    // Success and failure are both recorded through AddDeviceIDUpdateListAddItem,
                    // with a reason text only on failure.
                    AddDeviceIDUpdateListAddItem("成功", "", device_id);
                }
                else
                {
                    AddDeviceIDUpdateListAddItem("失败", "写入设备失败", device_id);
                }

            }
            else if (Regex.IsMatch(recv_sn_string, "ActResp: recover device id*"))
            {
                Match matchId = Regex.Match(recv_sn_string, ", id=[^ ]*");
                string[] splitID = matchId.Value.Split('=');
                if (splitID.Length != 2)
                {
                    MessageBox.Show("正则匹配设备ID错误,值=" + matchId.Value);
                    return;
                }
                string device_id = splitID[1];
                Match matchOk = Regex.Match(recv_sn_string, "recover device id OK");
                if (matchOk.Success)
                {
                    MessageBox.Show("还原设备ID成功, id=" + splitID[1]);
                    // A re-search runs only after a successful restore, so the list shows the
                    // restored ID.
                    BnSearchDevice_Click(null, null);
                }
                else
                {
                    MessageBox.Show("还原设备ID失败, id=" + splitID[1]);
                }
            }
            else if (Regex.IsMatch(recv_sn_string, "ActResp: get log*"))
            {
                // The whole reply text, prefix included, becomes the log box content.
                txDeviceLog.Text = recv_sn_string;
                return;
            }
            else if (Regex.IsMatch(recv_sn_string, "Factory: set qiye_info*"))
            {
                MessageBox.Show(recv_sn_string);
                return;
            }
            else if (Regex.IsMatch(recv_sn_string, "ActResp: get cardid*"))  //IC卡存储增加卡启动读取的功能
            {
                Match matchId = Regex.Match(recv_sn_string, "id=[0-9a-z]+");
                string cardDeviceId = matchId.Value.Split('=')[1];
                // The add and delete counts go straight into the card tab's text boxes.
                // cardDeviceId is parsed but not displayed.
                string addNo = Regex.Match(recv_sn_string, "addNo=[^ ]*").Value.Split('=')[1];
                string delNo = Regex.Match(recv_sn_string, "delNo=[^ ]*").Value.Split('=')[1];
                txAddNo.Text = addNo;
                txDelNo.Text = delNo;
                return;
            }
            else if (Regex.IsMatch(recv_sn_string, "ActResp: set device mac*"))
            {
                Match matchSn = Regex.Match(recv_sn_string, "sn:[0-9a-z]+");
                Match matchMac = Regex.Match(recv_sn_string, "mac=[0-9a-zA-Z:]+");
                string[] splitSn = matchSn.Value.Split(':');
                string[] splitMac = matchMac.Value.Split('=');
                // Both the serial (written "sn:" with a colon) and the MAC must parse, or nothing
                // is written to the files.
                if (splitSn.Length != 2)
                {
                    MessageBox.Show("正则匹配设备ID错误,值=" + recv_sn_string);
                    return;
                }
                if (splitMac.Length != 2)
                {
                    MessageBox.Show("11正则匹配设备ID错误,值=" + recv_sn_string);
                    return;
                }
                MessageBox.Show(recv_sn_string);
                // sn.txt gets one serial per line. sn-mac.txt gets the serial, three spaces and
                // the MAC on one CRLF-terminated line.
                FileAdd("./sn.txt", splitSn[1]);
                FileAdd("./sn.txt", "\r\n");

                FileAdd("./sn-mac.txt", splitSn[1]);
                FileAdd("./sn-mac.txt", "   ");
                FileAdd("./sn-mac.txt", splitMac[1]);
                FileAdd("./sn-mac.txt", "\r\n");

                return;
            }
            // 服务端返回图片下载确认
            else if (Regex.IsMatch(recv_sn_string, "ActResp: getPic*"))
            {
                Match matchSn = Regex.Match(recv_sn_string, "sn:[0-9a-z]+");
                Match matchIp = Regex.Match(recv_sn_string, "ip=[0-9a-zA-Z:.]+");
                Match matchFileName = Regex.Match(recv_sn_string, "fileName=[0-9a-zA-Z_.]+");
                string picSn = matchSn.Value.Split(':')[1];
                string recv_pic_addr = matchIp.Value.Split('=')[1];
                string pic_name = matchFileName.Value.Split('=')[1];
                // A fileName of "NA" marks that the device has no more pictures. downloadPicNum
                // then tells apart "nothing was captured" (still 0) from "all done".
                if (pic_name.Equals("NA"))
                {
                    if (downloadPicNum == 0)
                    {
                        MessageBox.Show("您好像没有抓图，请先抓图");
                    }
                    else
                    {
                        MessageBox.Show("图片下载完了。图片在本程序的同级目录下。本次一共下载了" + downloadPicNum.ToString() + "张图片。");
                    }
                    return;
                }

                // The "starting download" notice appears only before the first picture.
                if (downloadPicNum == 0)
                {
                    MessageBox.Show("设备中找到图片，按确定键开始抓图。如果设备里的图片比较多，会抓的比较久，请耐心等待。");
                }
                downloadPicNum++;//下载数量+1
                // Each picture is fetched over HTTP from the device's IP on port 45623, under
                // /var/sd/capturePic/, and saved under ./capturePic/ with the same name.
                HttpDownload("http://" + recv_pic_addr + ":45623/var/sd/capturePic/" + pic_name, "./capturePic/" + pic_name);
                Thread.Sleep(100);
                /*发送删除命令*/
                string strTemp2 = "Factory: getPic, id=" + picSn + " DelfileName:" + pic_name + " over";
                Console.WriteLine("发送:" + strTemp2);
                byte[] buffer2 = Encoding.Default.GetBytes(strTemp2);
                UDPSend(buffer2, buffer2.Length);
            }
            else
            {
                MessageBox.Show(recv_sn_string);
            }
        }


        private void BnSearchDevice_Click(object sender, EventArgs e)
        {
            //清空list
            m_iListIndex = 0;
            deviceListview.Items.Clear();
            mapBnt.Clear();
            mapRecvArray.Clear();
            deviceListview.Controls.Clear();
            // A 1-pixel-wide, 25-pixel-high image list sets the row height of the ListView; no
            // image is shown.
            ImageList imglist = new ImageList();
            imglist.ImageSize = new Size(1, 25);
            deviceListview.SmallImageList = imglist;
            // A non-empty IP choice in the combo box replaces the local IP used by the search.
            sIgnoreLocalIpList = textBoxIgnoreLocalIpList.Text;

            if (!string.IsNullOrWhiteSpace(comboBoxIP.Text))
            {
                label_IP.Text = comboBoxIP.Text;
                sGlobelLocalIP = label_IP.Text;
            }

            string strTemp = "ActReq: are you online?";
            byte[] buffer = Encoding.Default.GetBytes(strTemp);

            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(GetLocalBroadcastIp(sGlobelLocalIP)), SERVER_RECV_PORT);
            UDPSend(buffer, buffer.Length);

            //使能升级按钮
            buttonUpdate.Enabled = true;
            // The counter suffix is removed; DelReply adds it back as rows arrive.
            tabPage1.Text = tabPage1_Text;
        }

        // 系统控制代码，用于处理绘制选项卡
        private void tabMain_DrawItem(object sender, DrawItemEventArgs e)
        {
            //菜单项的Format格式
            StringFormat drawFormat = new StringFormat();
            drawFormat.LineAlignment = StringAlignment.Center;//垂直居滞中
            drawFormat.Alignment = StringAlignment.Center;//水平居中
            // Owner drawing (switched on in FormMain_Load) fills the selected tab light sky blue
            // and the others ghost white. The title is drawn centered both ways in the menu font.
            if (e.Index == tabMain.SelectedIndex)
            {
                e.Graphics.FillRectangle(System.Drawing.Brushes.LightSkyBlue, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            }
            else
            {
                e.Graphics.FillRectangle(System.Drawing.Brushes.GhostWhite, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            }
            e.Graphics.DrawString(((TabControl)sender).TabPages[e.Index].Text, SystemInformation.MenuFont, System.Drawing.Brushes.Black, e.Bounds, drawFormat);
            drawFormat.Dispose();
        }

        private void tabMain_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        //加载上次默认值的初始化
        private void ini_load_func()
        {
            // Without the ini file, every control keeps its designer default.
            if (!System.IO.File.Exists(iniFileName))
            {
                return;
            }

            // Each value is applied only when non-empty, so a missing key leaves the control as it
            // is.
            string read_str = IniFunc.getString("主窗体", "Width", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                this.Width = Convert.ToInt32(read_str);
            }
            read_str = IniFunc.getString("主窗体", "Height", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                this.Height = Convert.ToInt32(read_str);
            }
            read_str = IniFunc.getString("G_NET", "bGlobalBroadcastEnable", null, iniFileName);
            // "true" is compared ignoring case but "false" only in lower case. Any other value
            // leaves bGlobalBroadcastEnable and the label color unchanged.
            if (read_str.ToLower().Equals("true"))
            {
                bGlobalBroadcastEnable = true;
                label_IP.ForeColor = Color.Blue;
            }
            else if (read_str.Equals("false"))
            {
                bGlobalBroadcastEnable = false;
                label_IP.ForeColor = Color.Black;
            }

            read_str = IniFunc.getString("设备管理", "全选", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                checkBoxAll.Checked = bool.Parse(read_str);
            }
            read_str = IniFunc.getString("网络配置", "自动获取", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                checkBoxAuto.Checked = bool.Parse(read_str);
            }
            read_str = IniFunc.getString("网络配置", "IP地址", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxIP.Text = read_str;
            }
            read_str = IniFunc.getString("网络配置", "子网掩码", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxMask.Text = read_str;
            }
            read_str = IniFunc.getString("网络配置", "默认网关", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxGateway.Text = read_str;
            }
            read_str = IniFunc.getString("网络配置", "DNS", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxDNS.Text = read_str;
            }

            read_str = IniFunc.getString("连接WiFi", "WiFiName", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxWifiName.Text = read_str;
            }
            read_str = IniFunc.getString("连接WiFi", "WiFiPswd", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxWifiPswd.Text = read_str;
            }

            read_str = IniFunc.getString("升级", "自动最新", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                checkBoxAutoNewest.Checked = bool.Parse(read_str);
            }
            read_str = IniFunc.getString("升级", "MD5校验", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                checkBoxMD5.Checked = bool.Parse(read_str);
            }
            read_str = IniFunc.getString("升级", "文件路径", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textFilePath.Text = read_str;
            }

            read_str = IniFunc.getString("个性设置", "白光灯亮度", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textLedW.Text = read_str;
            }
            read_str = IniFunc.getString("个性设置", "屏幕亮度", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textLight.Text = read_str;
            }
            read_str = IniFunc.getString("个性设置", "音量", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textVolume.Text = read_str;
            }
            //企业微信
            read_str = IniFunc.getString("企业微信", "SecreteNo", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                txSecreteNo.Text = read_str;
            }
            read_str = IniFunc.getString("企业微信", "URL", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                txQRURL.Text = read_str;
            }
            
            read_str = IniFunc.getString("标签打印", "打印模板", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textModelPath.Text = read_str;
            }

            //设备过滤IP列表
            read_str = IniFunc.getString("过滤", "设备IP忽略列表", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                // The filter lists are stored on one ini line, with "<#>" in place of each line
                // break; here they are turned back into CRLF.
                textBoxIgnoreDeviceIpList.Text = read_str.Replace("<#>", "\r\n");
            }

            //设备类型过滤列表
            read_str = IniFunc.getString("过滤", "可见设备类型列表", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxDeviceTypeList.Text = read_str.Replace("<#>", "\r\n");
            }
            //本机IP过滤列表
            read_str = IniFunc.getString("过滤", "本机IP忽略列表", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                textBoxIgnoreLocalIpList.Text = read_str.Replace("<#>", "\r\n");
            }


            //TabPage
            read_str = IniFunc.getString("tabMain", "page", null, iniFileName);
            if (!string.IsNullOrEmpty(read_str))
            {
                // The last selected tab is found by its title text. A tab removed in
                // FormMain_Load, or with a changed title, is not selected.
                foreach (TabPage tab in this.tabMain.TabPages)
                {
                    if (tab.Text == read_str)
                    {
                        this.tabMain.SelectedTab = tab;
                        break;
                    }
                }
            }
        }

        /**
         *   主窗体函数
         */
         
        //窗体大小变化事件
        private void FormMain_Resize(object sender, EventArgs e)
        {
            // Size is saved on every resize event, so the last size is restored by ini_load_func
            // on the next start.
            IniFunc.setString("主窗体", "Width", this.Width.ToString(), iniFileName);
            IniFunc.setString("主窗体", "Height", this.Height.ToString(), iniFileName);
            // The log box takes the height left below the list. Example: form height 800, list
            // height 300, tabControl1.Top 100, search button height 25 give 800-300-100-50-75 =
            // 275.
            textBoxLog.Height = this.Height - deviceListview.Height - tabControl1.Top - 50 - BnSearchDevice.Height * 3;
            buttonEXE.Left = tabMain.Left - (buttonEXE.Width + 10);
        }
        
        // 窗体加载过程-
        private void FormMain_Load(object sender, EventArgs e)
        {

            // iniFileName must be set before ini_load_func, which reads from it.
            iniFileName = Application.StartupPath + "\\" + ".configrution";
            ini_load_func();// 加载配置文件
            
            this.Text = FORM_MAIN_NAME;

            //替换选项卡颜色
            tabMain.DrawMode = TabDrawMode.OwnerDrawFixed;
            tabMain.DrawItem += new DrawItemEventHandler(tabMain_DrawItem);
            label_IP_Click(0, e);


            //判断授权文件
            string fileName = System.Environment.CurrentDirectory; //指定licence的文件
            // The licence file holds a Unix time in seconds. The full feature set is enabled only
            // while the current UTC time is before that value and the value is below a fixed upper
            // bound.
            fileName = System.IO.Path.Combine(System.Environment.CurrentDirectory, "licence.cslic"); //利用Combine功能将路径加上档名
            if (File.Exists(fileName))
            {
                string sTime = System.IO.File.ReadAllText(fileName);
                if (Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds) < Convert.ToInt64(sTime) && Convert.ToInt64(sTime) < 1969016064)
                {
                    AllInVersion = true;
                }
            }
            // Without the full feature set, five tabs are removed from tabMain. ini_load_func ran
            // first, so a saved selection of one of these tabs was already applied.
            if (AllInVersion == false)
            {
                tabMain.TabPages.Remove(tabPageDeviceID);
                tabMain.TabPages.Remove(tabPagePrint);
                tabMain.TabPages.Remove(tabPageQiye);
                tabMain.TabPages.Remove(tabPageCard);
                tabMain.TabPages.Remove(tabPageMac);
            }


            //列宽初始化
            columnDescrip.Width = 140;
            columnDeviceType.Width = 100;
            columnIP.Width = 105;
            columnServer.Width = 150;
            columnPort.Width = 45;

            /***主线程函数**/
            // 启动线程，接收UDP信息
            m_udp_client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            m_bStartServer = true;
            Thread thdRecv = new Thread(ThreadRecvUDP);
            thdRecv.IsBackground = true;
            thdRecv.Start();

            //启动线程- 设备自检测试函数 
            m_bSensorThreadRun = false;
            Thread threadSensorTest = new Thread(ThreadSensorTest);
            threadSensorTest.IsBackground = true;
            threadSensorTest.Start();

            //添加打印设备列表
            combPrintDevice.Items.Clear();
            // Every installed printer is listed, and the first is preselected if there is any.
            for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
            {
                combPrintDevice.Items.Add(PrinterSettings.InstalledPrinters[i]);
            }
            if (combPrintDevice.Items.Count > 0)
            {
                combPrintDevice.SelectedIndex = 0;
            }

            /***主线程函数**/
            BnSearchDevice_Click(null, EventArgs.Empty);

            //清空日志
            textBoxLog.Text = "";

        }

        /// <summary>
        /// 窗体关闭过程代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Killing the process ends the background threads and the process at once.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }


        private void listViewDeviceList_MouseClick(object sender, MouseEventArgs e)
        {
            return;
        }

        private void menuStripDeviceList_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            return;
        }

        //Tab1，局域网设备搜索  全选按钮
        private void checkBoxAll_CheckedChanged(object sender, EventArgs e)
        {
            // Checking "select all" checks every row except those whose IP plus ";" is in
            // sIgnoreDeviceIpList, compared ignoring case. That list is the copy last taken from
            // the text box.
            if (checkBoxAll.Checked)
            {
                foreach (ListViewItem i in deviceListview.Items)
                {
                    if (!string.IsNullOrWhiteSpace(i.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text) && sIgnoreDeviceIpList.ToLower().Contains(i.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text.ToLower() + ";"))
                    {
                        i.Checked = false;
                    }
                    else
                    {
                        i.Checked = true;
                    }
                }
            }
            else
            {
                // Unchecking clears the remembered selection, so a later search rechecks nothing.
                // Each Checked change also raises DeviceListview_ItemChecked.
                sDeviceIdSelectList = "";
                foreach (ListViewItem i in deviceListview.Items)
                {
                    i.Checked = false;
                }
            }
            IniFunc.setString("设备管理", "全选", checkBoxAll.Checked.ToString(), iniFileName);
            return;
        }

        private void buttonSetServer_Click(object sender, EventArgs e)
        {

            //检测设备列表是否为空
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }


            // The address or password being empty stops the send. An empty port puts "443" in the
            // box and returns, so the user has to press the button again.
            if (textBoxServerAddr.TextLength == 0 || textBoxPsw.TextLength == 0)
            {
                MessageBox.Show("设置内容为空");
                return;
            }

            if (textBoxServerPort.TextLength == 0 || textBoxPsw.TextLength == 0)
            {
                MessageBox.Show("设置内容为空");
                textBoxServerPort.Text = "443";
                return;
            }

            foreach (ListViewItem i in deviceListview.Items)
            {
                if (i.Checked == true)
                {
                    // One activate command is sent per checked row, with the same server, password
                    // and port for all.
                    string strTemp = "ActReq: activate device, id=" + i.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " server=" + textBoxServerAddr.Text + " password=" + textBoxPsw.Text + " port=" + textBoxServerPort.Text + " over";
                    Console.WriteLine("发送:" + strTemp);
                    byte[] buffer = Encoding.Default.GetBytes(strTemp);
                    UDPSend(buffer, buffer.Length);
                }
            }
            // The list is rebuilt afterwards; DelReply rechecks the rows from sDeviceIdSelectList.
            BnSearchDevice_Click(null, null);
            return;
        }

        private void buttonSetNet_Click(object sender, EventArgs e)
        {
            // The settings are saved before sending, so they are kept even if no row is checked.
            IniFunc.setString("网络配置", "自动获取", checkBoxAuto.Checked.ToString(), iniFileName);
            IniFunc.setString("网络配置", "IP地址", textBoxIP.Text, iniFileName);
            IniFunc.setString("网络配置", "子网掩码", textBoxMask.Text, iniFileName);
            IniFunc.setString("网络配置", "默认网关", textBoxGateway.Text, iniFileName);
            IniFunc.setString("网络配置", "DNS", textBoxDNS.Text, iniFileName);

            string strTemp = "";
            foreach (ListViewItem i in deviceListview.Items)
            {
                if (i.Checked == true)
                {
                    if (checkBoxAuto.Checked)
                    {
                        strTemp = "ActReq: set ip address, id=" + i.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " dhcp=1 ip= 0.0.0.0 mask= 0.0.0.0 gw= 0.0.0.0 dns= 0.0.0.0 over";
                    }
                    else
                    {
                        strTemp = "ActReq: set ip address, id=" + i.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " dhcp=0 ip=" + textBoxIP.Text + " mask=" + textBoxMask.Text + " gw=" + textBoxGateway.Text + " dns=" + textBoxDNS.Text + " over";
                    }
                    Console.WriteLine("发送:" + strTemp);
                    Log("发送:" + strTemp);
                    byte[] buffer = Encoding.Default.GetBytes(strTemp);
                    UDPSend(buffer, buffer.Length);
                }
            }
        }

        private void BnModelSet_Click(object sender, EventArgs e)
        {

        }

        private void DeviceListview_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            return;
        }

        private void DeviceListview_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Keeps sDeviceIdSelectList in step with the check boxes as "ID;\r\n" entries.
            // Example: checking "a1" appends "a1;\r\n" and unchecking removes it.
            bool bSelected = sDeviceIdSelectList.Contains(e.Item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
            if (e.Item.Checked)
            {
                if (!bSelected)
                {
                    sDeviceIdSelectList += e.Item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + ";\r\n";
                }
            }
            else
            {
                if (bSelected)
                {
                    sDeviceIdSelectList = sDeviceIdSelectList.Replace(e.Item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + ";\r\n", "");
                }
            }

            //IP过滤的排序
            sIgnoreDeviceIpList = textBoxIgnoreDeviceIpList.Text;
            string strTemp = e.Item.SubItems[deviceListview.Columns.IndexOf(columnIP)].Text + ";";
            // A row whose IP is on the ignore list is greyed out and unchecked. Unchecking raises
            // this handler again, which removes the ID from the selection.
            if (!string.IsNullOrWhiteSpace(strTemp) && sIgnoreDeviceIpList.Contains(strTemp))
            {
                e.Item.BackColor = Color.LightGray;
                e.Item.ForeColor = Color.Gray;
                e.Item.Checked = false;
            }
        }

        private void DeviceListview_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (deviceListview.FocusedItem == null)
            {
                return;
            }
            // Copies the focused row's server, port and password into the edit boxes that
            // buttonSetServer_Click sends.
            string sServer = deviceListview.FocusedItem.SubItems[deviceListview.Columns.IndexOf(columnServer)].Text;
            string sPort = deviceListview.FocusedItem.SubItems[deviceListview.Columns.IndexOf(columnPort)].Text;
            string sPswd = deviceListview.FocusedItem.SubItems[deviceListview.Columns.IndexOf(columnPswd)].Text;
            textBoxServerAddr.Text = sServer;
            textBoxServerPort.Text = sPort;
            textBoxPsw.Text = sPswd;

            //组建序列号修改
            string sDeviceID = deviceListview.FocusedItem.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text;
            textOldSerial.Text = sDeviceID;
            textBoxDeviceID.Text = sDeviceID;//设备管理
            textBoxDeviceSerial.Text = sDeviceID;

        }

        private void DeviceListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            //绑定此事件时先绑定一个名为lvwColumnSorter的ListViewColumnSorter类
            this.deviceListview.Columns[lvwColumnSorter.SortColumn].ImageIndex = 2;
            if (deviceListview.Items.Count > 0)
            {
                this.deviceListview.ListViewItemSorter = lvwColumnSorter;
                this.deviceListview.Columns[e.Column].ImageIndex = 1;
                // Clicking the current sort column again flips the order; a new column starts
                // ascending.
                if (e.Column == lvwColumnSorter.SortColumn)
                {
                    if (lvwColumnSorter.Order == System.Windows.Forms.SortOrder.Ascending)
                    {
                        lvwColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
                    }
                    else
                    {
                        lvwColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
                    }
                }
                else
                {
                    lvwColumnSorter.SortColumn = e.Column;
                    lvwColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
                }
                this.deviceListview.Sort();
            }
        }

        private void bnTestScreen_Click(object sender, EventArgs e)
        {

            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }

            foreach (ListViewItem i in deviceListview.Items)
            {
                if (i.Checked == true)
                {
                    string strTemp = "Factory: screen always open, id=" + i.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + strTemp);
                    byte[] buffer = Encoding.Default.GetBytes(strTemp);
                    UDPSend(buffer, buffer.Length);
                }
            }
        }
        //测试控制--日志记录
        private void Log(string strLog)
        {
            // Appends a line and moves the caret to the end, so the box scrolls to the newest
            // entry.
            textBoxLog.Text += strLog + "\r\n";
            textBoxLog.SelectionStart = textBoxLog.Text.Length;
            textBoxLog.ScrollToCaret();

        }
        private void ClearLog()
        {
            textBoxLog.Text = "";
        }
        //测试控制--日志记录
        private void LogBurn(string strLog)
        {
            // Each entry gets a local timestamp and goes on top, so the newest entry is shown
            // first.
            strLog = System.DateTime.Now.ToString() + " " + strLog;
            textBoxBurnLog.Text = strLog + "\r\n" + textBoxBurnLog.Text;

        }
        private void ClearBurnLog()
        {
            textBoxBurnLog.Text = "";
        }


        //主(副)摄像头状态回报
        private void bnTestCamra_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in deviceListview.Items)
            {
                if (i.Checked == true)
                {
                    // Sends camera value 0 to every checked row; with no row checked nothing is
                    // sent.
                    string strTemp = "Factory: switch camera, id=" + i.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value=0";
                    Console.WriteLine("发送:" + strTemp);
                    Log("发送:" + strTemp);
                    byte[] buffer = Encoding.Default.GetBytes(strTemp);
                    UDPSend(buffer, buffer.Length);
                }
            }
        }
           
        private void bntestCamera2_Click(object sender, EventArgs e)
        {
        }

        //测试控制-机器IP
        private void checkBoxAuto_CheckedChanged(object sender, EventArgs e)
        {
            // With DHCP on, the fixed address fields are disabled, which matches the zeros
            // buttonSetNet_Click sends.
            if (checkBoxAuto.Checked)
            {
                textBoxIP.Enabled = false;
                textBoxMask.Enabled = false;
                textBoxGateway.Enabled = false;
                textBoxDNS.Enabled = false;
            }
            else
            {
                textBoxIP.Enabled = true;
                textBoxMask.Enabled = true;
                textBoxGateway.Enabled = true;
                textBoxDNS.Enabled = true;
            }
        }
    }


}
