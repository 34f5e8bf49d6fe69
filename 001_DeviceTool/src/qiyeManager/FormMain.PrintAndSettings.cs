/*
 * Implements the FormMain handlers for factory setup of devices and label printing, plus helpers
 * that find the local IPv4 address and its broadcast address. Most device handlers build a
 * plain-text command framed as "Factory: <action>, id=<id> ... over" and send it with UDPSend to
 * each row checked in deviceListview. SetNewDeviceID first obtains a new serial from
 * Routine.RegisterDevice using an MD5-signed request, and checks the reply's signature before
 * sending the command. For printing, ReadXLPFile parses an .xlp template into the shared m_mapRoot
 * field, and bnPrint_Click must call it before reading that field to drive PrintLab. Two handlers
 * send a JSON command over TCP to the device IP in column 3 instead of using UDP; several values
 * the user enters are stored through IniFunc under iniFileName.
 */
using module_lib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using zdDeviceTool;


namespace qiyeManager
{
    public partial class FormMain : Form
    {
        /**
        * 申请设备的id
        */
        private void SetNewDeviceID(string strSerial ) 
        {
            // 0. 校验序列号
            string strOldSerial = strSerial;
            // An empty serial is reported in the update list and stops here, before the key file
            // is read or any request is made.
            if (strOldSerial.Length == 0)
            {
                AddDeviceIDUpdateListAddItem("失败", "设备序列号为空", strOldSerial);
                return;
            }


            // 获取key
            string strToken = ReadFromKeyFile();

            // ReadFromKeyFile returning an empty string ends the request without adding a row to
            // the update list; the token must be JSON holding "user" and "code" entries.
            if (strToken.Length == 0) return;

            Dictionary<string, object> jsonKey = m_serializer.Deserialize <Dictionary<string, object>>(strToken);

            // 1. 首先请求获取到一个id。
            Dictionary<string, string> map = new Dictionary<string, string>();
            // 2. 构造一个request。
            // serial 设备序列号 
            // time 时间戳
            // code 授权码
            // hash:md5(sort(type,serial,time,user,code))
            map["type"] = "1";  // 客户端对接的方式
            // The signed request has five fields; once sorted by key they run code, serial, time,
            // type, user.
            map["serial"] = strOldSerial;

            // Seconds since 1970 are counted from DateTime.Now, which is local time, so the value
            // includes the local offset from UTC and is truncated to whole seconds.
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            map["time"] = Convert.ToInt64(ts.TotalSeconds).ToString();
            map["user"] = jsonKey["user"].ToString();
            map["code"] = jsonKey["code"].ToString();

            // Sorting by key gives the signature a fixed field order, so both sides hash the same
            // string whatever order the entries were added in.
            var item = from o in map orderby o.Key select o;

            String strQuery = http_build_query(item.ToDictionary(o => o.Key, p => p.Value));


            // The same MD5 instance is reused below to check the signature of the reply.
            MD5 md5Hash = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash( Encoding.Default.GetBytes(strQuery));

            // strHash starts as null, and C# string concatenation treats null as empty, so the
            // first += yields just that byte's two hex digits.
            string strHash = null;
            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so the 16-byte MD5 digest
                // becomes 32 characters; for example, byte 0x0A becomes "0a".
                strHash += data[i].ToString("x2");
            }

            // The hash is added only after the query has been hashed, so it does not sign itself.
            map["hash"] = strHash;

            // The reply string is parsed as a JSON object that must hold an integer "code", plus
            // "message" on failure or a "data" object on success.
            string strReply = Routine.RegisterDevice(map);
            Log("strReply:" + strReply);

            Dictionary<string, object> outer = 
                        m_serializer.Deserialize<Dictionary<string, object>>(strReply);
            // Any code other than 20000 counts as failure, and the server's message is shown in
            // the update list for this serial.
            if ((Int32) outer["code"] != 20000 )
            {
                AddDeviceIDUpdateListAddItem("失败", 
                            outer["message"].ToString(), strOldSerial);
                return;
            }
            // "data" must deserialize to a nested dictionary holding serial, time and hash; a
            // missing key throws KeyNotFoundException.
            Dictionary<string, object> inner = 
                        (Dictionary<string, object>) outer["data"];

            // The reply is checked by rebuilding its signature from the returned serial and time,
            // this client's own code and user, and the original serial under "longserial"; sorted,
            // the keys run code, longserial, serial, time, user.
            Dictionary<string, string> mapVerify = new Dictionary<string, string>();
            mapVerify["serial"] = inner["serial"].ToString();
            mapVerify["time"] = inner["time"].ToString();
            mapVerify["code"] = jsonKey["code"].ToString();
            mapVerify["longserial"] = strOldSerial;
            mapVerify["user"] = jsonKey["user"].ToString();
            var itemVerify = from o in mapVerify orderby o.Key select o;
            String strQueryInner = http_build_query(itemVerify.ToDictionary(o => o.Key, p => p.Value));
            byte[] input = Encoding.Default.GetBytes(strQueryInner);
            byte[] dataHash = md5Hash.ComputeHash(input);
            string strHashInner = null;
            for (int i = 0; i < dataHash.Length; i++)
            {
                strHashInner += dataHash[i].ToString("x2");
            }
            // If the recomputed digest differs from the hash the server sent, both values are
            // logged and no command goes to the device.
            if (inner["hash"].ToString() != strHashInner)
            {
                Log("requesthash:" + inner["hash"].ToString());
                Log("verifyhash:" + strHashInner);
                AddDeviceIDUpdateListAddItem("失败", 
                            "返回值验证失败",
                            strOldSerial);
                return;
            }
            string strNewSerial = inner["serial"].ToString();
            // The server's new serial must not be empty before it is written to the device.
            if (strOldSerial.Length == 0 || strNewSerial.Length == 0)
            {
                AddDeviceIDUpdateListAddItem("失败", 
                            "原序列号或者新序列号为空", strOldSerial);
                return;
            }
            // The device is addressed by its current serial (id), and new_serial carries the value
            // the server assigned.
            string strCmd = "Factory: set device id, id=" + strOldSerial + " new_serial="+strNewSerial+ " over";
            Console.WriteLine("发送:" + strCmd);
            byte[] byteSend = Encoding.Default.GetBytes(strCmd);
            UDPSend(byteSend, byteSend.Length);

        }
        /// <summary>
        /// Sends a restore command for the serial typed in textOldSerial; the device list only
        /// needs to be non-empty, and no row has to be checked.
        /// </summary>
        private void bnRecover_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }

            if (textOldSerial.Text.Length == 0)
            {
                MessageBox.Show("请选择设备");
                return;
            }
            string strCmd = "Factory: recover device id, id=" + textOldSerial.Text + " over";
            Console.WriteLine("发送:" + strCmd);
            byte[] byteSend = Encoding.Default.GetBytes(strCmd);
            UDPSend(byteSend, byteSend.Length);
        }

        /// <summary>
        /// Lets the user pick a .bin or .pkg upgrade file, stores its path in the ini file under
        /// 升级/文件路径, and then refreshes the file information.
        /// </summary>
        private void bnScan_Click(object sender, EventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Multiselect = false;	//单选
            open.Title = "请选择升级文件";
            open.Filter = "升级文件(*.bin;*.pkg)|*.bin;*.pkg|(*.bin)|*.bin|(*.pkg)|*.pkg";
            if (open.ShowDialog() == DialogResult.OK)
            {
                string fileName = open.FileName;
                // If the chosen path no longer exists, the text box and the ini file keep their
                // previous values.
                if (!File.Exists(fileName))
                {
                    return;
                }
                textFilePath.Text = fileName;
                IniFunc.setString("升级","文件路径", textFilePath.Text, iniFileName);
                show_file_info();
            }

        }

        /// <summary>
        /// Refills the printer combo box with the names of the installed printers and selects the
        /// first one.
        /// </summary>
        private void bnRefesh_Click(object sender, EventArgs e)
        {
            combPrintDevice.Items.Clear();
            for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
            { 
                combPrintDevice.Items.Add(PrinterSettings.InstalledPrinters[i]);
            }
            // This assumes at least one printer is installed; with an empty list, setting index 0
            // raises ArgumentOutOfRangeException.
            combPrintDevice.SelectedIndex = 0;
        }

        /// <summary>
        /// Lets the user choose an .xlp template, shows its path and copies it to model.xlp in the
        /// current working directory, overwriting any earlier copy.
        /// </summary>
        private void bnImportPrintModel_Click(object sender, EventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Multiselect = false;	//单选
            open.Title = "请选择模板文件";
            open.Filter = "模板文件(*.xlp)|*.xlp";
            if (open.ShowDialog() == DialogResult.OK)
            {
                string fileName = open.FileName;
                if (!File.Exists(fileName))
                {
                    return;
                }
                textModelPath.Text = fileName;
                // The copy is separate from the path that printing uses, because bnPrint_Click
                // reads the template from textModelPath.Text.
                File.Copy(fileName, @"./model.xlp", true);
            }

            // This write runs even when the dialog is cancelled, in which case it stores whatever
            // path the text box already holds.
            IniFunc.setString("标签打印","打印模板", textModelPath.Text, iniFileName);
        }

        /// <summary>
        /// Only backspace (char 8) and characters that char.IsDigit accepts get through; setting
        /// Handled on any other key stops it from reaching the text box.
        /// </summary>
        private void textPrintSpeed_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)8)
                return;
            if (char.IsDigit(e.KeyChar) == true)
                return;
            e.Handled = true;
        }

        /// <summary>
        /// Uses the same filter as the print speed box: backspace and digits pass, and every other
        /// key is discarded.
        /// </summary>
        private void textBlackLevel_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)8)
                return;
            if (char.IsDigit(e.KeyChar) == true)
                return;
            e.Handled = true;
        }
        /// <summary>
        /// Parses an .xlp template into m_mapRoot: the root's type and name=value properties, plus
        /// a "childs" ArrayList holding one dictionary per nested object.
        /// </summary>
        private void ReadXLPFile(string strFileName)
        {
            FileStream fstream = new FileStream(strFileName, FileMode.Open);
            BinaryReader reader = new BinaryReader(fstream);
            // The whole file is decoded with the system default ANSI code page; the parsing after
            // this works only on string positions.
            string strFile = Encoding.Default.GetString(reader.ReadBytes((int)reader.BaseStream.Length));

            Dictionary<string, object> mapRoot = new Dictionary<string, object>(); 

            // The root block runs from the first "object" to the last "end" in the file; the
            // closing "end" itself is left out of strContent.
            int nBeginPos = strFile.IndexOf("object");
            int nEndPos = strFile.LastIndexOf("end");

            string strContent = strFile.Substring(nBeginPos, nEndPos - nBeginPos);

            int nFirstReturnPos = strContent.IndexOf("\r\n");

            // The second space-separated word of the first line becomes the root type; for
            // example, "object Form1: TForm" gives "Form1:".
            string[] spell = strFile.Substring(0, nFirstReturnPos).Split(' ');

            mapRoot["type"] = spell[1];

            // jump over first line. 
            strContent = strContent.Substring(nFirstReturnPos +2, strContent.Length - nFirstReturnPos - 2);

            // Every nested object lies between the first "object" after the header line and the
            // last "end" of the root body; the +3 keeps that "end" inside childstr.
            int nChildBeginPos = strContent.IndexOf("object");
            int nChildEndPos = strContent.LastIndexOf("end") + 3;

            string childstr = strContent.Substring(nChildBeginPos, nChildEndPos - nChildBeginPos);

            // Text before the first nested object holds the root's own properties; removing LF and
            // splitting on CR gives one property per entry.
            strContent = strContent.Substring(0, nChildBeginPos).Replace("\n",string.Empty);
             
            string[] items = strContent.Split('\r');

            foreach (var item in items)
            {
                // All spaces are removed, so "Width = 400" is stored as Width -> "400", and quoted
                // values keep their quotes.
                string nameValue = item.Replace(" ",string.Empty);

                if (nameValue.Length == 0)
                {
                    continue;
                }

                string[] pp = nameValue.Split('=');

                // Only entries containing exactly one '=' are stored; entries with no '=' or with
                // several are skipped, and a repeated name keeps its last value.
                if (pp.Length == 2)
                {
                    mapRoot[pp[0]] = pp[1];
                }
            }

            ArrayList lstChild = new ArrayList();
            while (childstr.Length > 0)
            { 
                Dictionary<string, object> mapOneChild = new Dictionary<string, object>();
                // Each pass takes the text from the next "object" to the next "end", so each child
                // must be closed by its own "end" before the next child begins.
                int nBegin = childstr.IndexOf("object");
                int nEnd = childstr.IndexOf("end") +3;
                if (nEnd == 0)
                {
                    break;
                }
                var oneChild = childstr.Substring(nBegin, nEnd - nBegin);
                childstr = childstr.Substring(nEnd, childstr.Length - nEnd);

                int nType = oneChild.IndexOf("\r\n");
                // Spaces are removed and the line is split on ':', so "object TXMQRCode1:
                // TXMQRCode" gives the type "TXMQRCode".
                string[] typeRow = oneChild.Substring(0, nType).Replace(" ", string.Empty).Split(':');

                mapOneChild["type"] = typeRow[1];

                int nStart = nType + 2;

                int nEndPos1 = oneChild.IndexOf("end");

                // The child's properties lie between its header line and its first "end";
                // splitting on LF and then removing CR copes with CRLF line endings.
                var otherRow = oneChild.Substring(nStart, nEndPos1 - nStart);
                var otherItems = otherRow.Split('\n');
                foreach (var item in otherItems)
                {
                    var nameValue = item.Replace(" ", string.Empty);
                    nameValue = nameValue.Replace("\r", string.Empty);
                    if (nameValue.Length == 0)
                    {
                        continue;
                    }

                    string[] pp = nameValue.Split('=');

                    if (pp.Length == 2)
                    {
                        mapOneChild[pp[0]] = pp[1];
                    }
                }

                lstChild.Add(mapOneChild);
            }

            mapRoot["childs"] = lstChild;
            // m_mapRoot is replaced only after the whole file has parsed, so a parse exception
            // leaves the previous template in place.
            m_mapRoot = mapRoot;
            reader.Close();
        }

        /// <summary>
        /// Reads the digit at index 1 as the error-correction level; for example, "Q3" gives 3, and
        /// a value shorter than two characters or without a digit there throws.
        /// </summary>
        private uint get_ec_level(string strData)
        { 
            string strResult = strData.Substring(1, 1);
            return uint.Parse(strResult);
        }

        /// <summary>
        /// Expects exactly two '_'-separated parts, of which the first carries an S prefix; for
        /// example, "S5_x" gives 5, and any other number of parts gives 0.
        /// </summary>
        private uint get_size(string strData)
        { 
            string[] strSpellSizeECInfo = strData.Split('_');
            if (strSpellSizeECInfo.Length != 2)
                return 0;

            return uint.Parse(strSpellSizeECInfo[0].Replace("S", string.Empty));
        }
        
        /// <summary>
        /// Builds text from '#'-separated decimal character codes, where each code becomes one
        /// UTF-16 char; for example, "#65#66" gives "AB".
        /// </summary>
        private string unicode_to_charactor(string strUnicode)//处理XML文件中的UNICODE码，返回可以显示的中文字符
        {
                string czText = "";

                string[] shuZuA = strUnicode.Split('#');
                for (int i = 0; i < shuZuA.Length; i++)
                {
                    string a = shuZuA[i].Replace(" ",string.Empty);
                    if (a.Length == 0) continue; 
                    string EndString = "";
                    // A piece longer than five characters has its first five digits used as the
                    // code; the text from index 6 on follows it, so "12345AB" gives char 12345
                    // followed by "B".
                    if (a.Length > 5) 
                    { 
                        EndString = a.Substring(6, a.Length - 6);
                        a = a.Substring(0, 5);
                    }
                    string b = ((char)Int32.Parse(a)).ToString() + EndString;

                    czText = czText + b;
                }
                return czText;
        }

        /// <summary>
        /// Joins the title, the current seconds since 1970 and nIndex with no separators; within
        /// one print, the growing index keeps IDs distinct even when the seconds stay the same.
        /// </summary>
        private string get_uniq_id(string strTitle, int nIndex)
        {
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return strTitle + Convert.ToInt64(ts.TotalSeconds).ToString() + nIndex.ToString();

        }

        /// <summary>
        /// Prints one label: it parses the template, opens the selected printer, sets speed,
        /// darkness and size, draws each QR and text object, and then prints.
        /// </summary>
        private void bnPrint_Click(object sender, EventArgs e)
        {
            if (textModelPath.Text.Length == 0 || !File.Exists(textModelPath.Text))
            {
                MessageBox.Show("模板文件不存在,请导入");
                return;
            }
            // ReadXLPFile must run first, because every value below is read from the m_mapRoot it
            // fills; the root needs Height, Width, PrintSpeed and Temperature.
            ReadXLPFile(textModelPath.Text);
            uint nHeight = uint.Parse(m_mapRoot["Height"].ToString());
            // PrintSpeed and Temperature carry letter prefixes that are removed before parsing;
            // for example, "S4" gives speed 4.
            uint nPrintSpeed = uint.Parse(m_mapRoot["PrintSpeed"].ToString().Replace("S", string.Empty));
            uint nTemperature = uint.Parse(m_mapRoot["Temperature"].ToString().Replace("T", string.Empty));
            uint nWidth = uint.Parse(m_mapRoot["Width"].ToString());


             // A non-zero result from OpenPort aborts the print, and the error code is shown.
             int nErrorCode = PrintLab.OpenPort(combPrintDevice.Text);
            if (nErrorCode != 0)
            {
                MessageBox.Show("open device fail, ret = " + nErrorCode.ToString());
                return;
            }
            PrintLab.PTK_ClearBuffer();
            PrintLab.PTK_PcxGraphicsDel("*");
             PrintLab.PTK_SetPrintSpeed(nPrintSpeed);//设置打印速度
             // The template's Temperature value is passed as the darkness setting.
             PrintLab.PTK_SetDarkness(nTemperature);

            PrintLab.PTK_SetLabelHeight(nHeight, 24, 0, false);//设置纸张高度
            PrintLab.PTK_SetLabelWidth(nWidth);//设置纸张宽度
            if (m_mapRoot.ContainsKey("childs"))
            {
                ArrayList lst = (ArrayList)m_mapRoot["childs"];
                // One counter is shared by QR and text objects, so their IDs are numbered in
                // template order across both types.
                int numOfIndex = 0;
                foreach (Dictionary<string, object> oneItem in lst)
                {
                    string strItemType = oneItem["type"].ToString();
                    if (strItemType == "TXMQRCode")
                    {
                        // QR objects must carry Left, Top, Code, ECLevel, Size, MaskMode and Hint;
                        // Hint is read without a ContainsKey check, so a missing one throws.
                        uint nLeft = uint.Parse(oneItem["Left"].ToString());
                        uint nTop = uint.Parse(oneItem["Top"].ToString());
                        string strCode = oneItem["Code"].ToString().Replace("'", string.Empty);
                        uint nECLevel = get_ec_level(oneItem["ECLevel"].ToString());
                        uint nSize = get_size(oneItem["Size"].ToString());
                        uint nMastMode = uint.Parse(oneItem["MaskMode"].ToString().Replace("M", string.Empty));
                        string strID = get_uniq_id("QR", numOfIndex++);
                        String strDeviceID = "";
                        // A Hint of 'DeviceID' (quotes included) makes the QR encode the text in
                        // textBoxDeviceID; any other value encodes the template's Code with its
                        // quotes removed.
                        if (oneItem["Hint"].ToString() == "'DeviceID'")
                        {
                            strDeviceID = textBoxDeviceID.Text;
                        }
                        else
                        {
                            strDeviceID = strCode;
                        }
                        int nNum = PrintLab.PTK_DrawBar2D_QREx(nLeft, nTop, 0, nSize, nECLevel, 3, nMastMode, strID, strDeviceID);
                        Log("QR Result:" + nNum.ToString());
                        // A failed draw closes the port and returns before PTK_PrintLabel, so
                        // nothing is printed.
                        if (nNum != 0)
                        {
                            MessageBox.Show("写入二维码失败,错误码:" + nNum.ToString());
                            PrintLab.ClosePort();
                            return;
                        }
                    }
                    else if (strItemType == "TXMLabel")
                    {
                        // Text objects need Left, Top, Height, Width, FontName and Caption;
                        // FontName and Caption are stored as '#' character codes and are decoded
                        // before use.
                        int nLeft = int.Parse(oneItem["Left"].ToString());
                        int nTop = int.Parse(oneItem["Top"].ToString());
                        int nHeight1 = int.Parse(oneItem["Height"].ToString());
                        int nWidth1 = int.Parse(oneItem["Width"].ToString());
                        string strChineseFontName = unicode_to_charactor(oneItem["FontName"].ToString());
                        string strID = get_uniq_id("TXT", numOfIndex++);

                        string strCaption;
                        // Unlike QR objects, Hint is optional here; 'DeviceID' appends the device
                        // ID text after the decoded caption.
                        if (oneItem.ContainsKey("Hint"))
                        {
                            if (oneItem["Hint"].ToString() == "'DeviceID'")
                            {
                                strCaption = unicode_to_charactor(oneItem["Caption"].ToString()) + textBoxDeviceID.Text;
                            }
                            else
                            {
                                strCaption = unicode_to_charactor(oneItem["Caption"].ToString());
                            }
                        }
                        else
                        {
                            strCaption = unicode_to_charactor(oneItem["Caption"].ToString());
                        }
                        int nStatus = PrintLab.PTK_DrawTextTrueTypeW(nLeft, nTop, nHeight1, 0, strChineseFontName,
                                                                    1, 400, false, false, false, strID, strCaption);
                        Log("TXT Result:" + nStatus.ToString());
                        if (nStatus != 0)
                        {
                            MessageBox.Show("写入字符串失败,错误码:" + nStatus.ToString());
                            PrintLab.ClosePort();
                            return;
                        }

                    } 
                }
            }
            
            // This is reached only when every drawn object returned 0; objects of any other type
            // are skipped without error.
            PrintLab.PTK_PrintLabel(1, 1);
            PrintLab.ClosePort();
         }

        /// <summary>
        /// Checks that the brightness is a whole number from 0 to 100 inclusive, saves it to the
        /// ini file, then sends one command to each checked row, using the ID from the
        /// columnDeviceID column.
        /// </summary>
        private void bnLightSet_Click(object sender, EventArgs e)
        {
            if (!int.TryParse(textLight.Text, out int nLight) || nLight > 100 || nLight < 0)
            {
                MessageBox.Show("输入范围 0-100");
                return;
            }
            IniFunc.setString("个性设置", "屏幕亮度", textLight.Text, iniFileName);
            foreach (ListViewItem item in deviceListview.Items)
            {

                if (item.Checked)
                {
                    string strCmd = "Factory: set hpi light, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " light=" + nLight.ToString() + " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
       }

        /// <summary>
        /// Same pattern as screen brightness, but for the white LED level, saved under 白光灯亮度.
        /// </summary>
        private void bnLightLedW_Click(object sender, EventArgs e)
        {
            if (!int.TryParse(textLedW.Text, out int nLight) || nLight > 100 || nLight < 0)
            {
                MessageBox.Show("输入范围 0-100");
                return;
            }
            IniFunc.setString("个性设置", "白光灯亮度", textLedW.Text, iniFileName);
            foreach (ListViewItem item in deviceListview.Items)
            {

                if (item.Checked)
                {
                    string strCmd = "Factory: set led light white, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " light=" + nLight.ToString() + " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
        }
        /// <summary>
        /// Checks that the volume is in 0–100, saves it under 音量, and sends one command per checked
        /// device; an empty checked set sends nothing.
        /// </summary>
        private void bnSetVolume_Click(object sender, EventArgs e)
        {

            if (!int.TryParse(textVolume.Text, out int nVolume) || nVolume > 100 || nVolume < 0)
            {
                MessageBox.Show("输入范围 0-100");
                return;
            }

            IniFunc.setString("个性设置", "音量", textVolume.Text, iniFileName);
            foreach (ListViewItem item in deviceListview.Items)
            {

                if (item.Checked)
                {
                    string strCmd = "Factory: set void, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " volume=" + nVolume.ToString() + " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
        }

        /// <summary>
        /// Needs a secret, a QR URL and exactly one checked row; both values are saved to the ini
        /// file before sending.
        /// </summary>
        private void BnSet_Click(object sender, EventArgs e)
        {
            if (txSecreteNo.Text.Length == 0)
            {
                MessageBox.Show("secrete为空\n");
                return;
            }

            if (txQRURL.Text.Length == 0)
            {
                MessageBox.Show("二维码url为空\n");
                return;
            }
            if (deviceListview.CheckedItems.Count != 1)
            {
                MessageBox.Show("本操作只针对单个设备");
                return;
            }
            IniFunc.setString("企业微信", "SecreteNo", txSecreteNo.Text, iniFileName);
            IniFunc.setString("企业微信", "URL", txQRURL.Text, iniFileName);
            
            // The id comes from textBoxDeviceSerial, not from the checked row, and spaces are
            // removed from the secret and the URL so they stay single tokens in the
            // space-separated command.
            string strCmd = "Factory: set qiye_info, id=" + textBoxDeviceSerial.Text 
                                                + " serete=" + txSecreteNo.Text.Replace(" ", string.Empty) 
                                                + " url=" + txQRURL.Text.Replace(" ", string.Empty) + 
                                                 " over";
            Console.WriteLine("发送:" + strCmd);
            byte[] byteSend = Encoding.Default.GetBytes(strCmd);
            UDPSend(byteSend, byteSend.Length);
        }

        /// <summary>
        /// Sends {"cmd":"set_qr_url","url":...} over TCP to the one checked device and shows
        /// success only when the JSON reply's integer code is 20000.
        /// </summary>
        private void BnQRSet_Click(object sender, EventArgs e)
        {
            if (txQRURL.Text.Length == 0)
            {
                MessageBox.Show("二维码数据为空");
                return;
            }
            if (deviceListview.CheckedItems.Count != 1)
            {
                MessageBox.Show("本操作只针对单个设备");
                return;
            }
            // The device IP is read from subitem 3 of the checked row; IPAddress.Parse throws on
            // text that is not an address.
            string strIPAddress = deviceListview.CheckedItems[0].SubItems[3].Text;

            Dictionary<string, object> mapCmd = new Dictionary<string, object>();
            mapCmd["cmd"] = "set_qr_url";
            mapCmd["url"] = txQRURL.Text.Replace(" ", string.Empty);
            string jsonCmd = m_serializer.Serialize(mapCmd);

            if (strIPAddress.Length == 0)
            {
                MessageBox.Show("服务地址为空");
                return;
            }


            IPAddress address = IPAddress.Parse(strIPAddress);
            TcpClient client = new TcpClient();
            try
            {
                // Connect blocks until the device on port 12100 accepts or the attempt fails; the
                // finally block closes the client either way.
                client.Connect(address, 12100);
                Console.WriteLine("服务器已经连接...请输入对话内容...");
                NetworkStream ns = client.GetStream();

                StreamReader sr = new StreamReader(ns);
                StreamWriter sw = new StreamWriter(ns);

                // send  
                sw.WriteLine(jsonCmd);
                // The command is one line, and Flush pushes it onto the network before the reply
                // is read.
                sw.Flush();

                // recive  
                string recive = "";
                // Lines are read while Peek reports more data and are joined without separators,
                // so the reply must form one JSON object once its lines are concatenated.
                while (sr.Peek() != -1)
                {
                    recive += sr.ReadLine();
                }

                Dictionary<string, object> mapResult = m_serializer.Deserialize<Dictionary<string, object>>(recive);
                if((Int32)mapResult["code"] != 20000)
                {
                    System.Windows.Forms.MessageBox.Show("设置失败");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("设置成功");
                }
            }
            finally
            {
                client.Close();
            }
        }

        private void bnGetQiyeDeviceInfo_Click(object sender, EventArgs e)
        {

        }
        private void button1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Sends {"cmd":"empty_set"} to the single checked device over the same TCP exchange as the
        /// QR URL setting, with the same success test on the reply code.
        /// </summary>
        private void bnClearSet_Click(object sender, EventArgs e)
        {
            if (deviceListview.CheckedItems.Count != 1)
            {
                MessageBox.Show("本操作只针对单个设备");
                return;
            }
            string strIPAddress = deviceListview.CheckedItems[0].SubItems[3].Text;

            Dictionary<string, object> mapCmd = new Dictionary<string, object>();
            mapCmd["cmd"] = "empty_set";
            string jsonCmd = m_serializer.Serialize(mapCmd);

            if (strIPAddress.Length == 0)
            {
                MessageBox.Show("服务地址为空");
                return;
            }


            IPAddress address = IPAddress.Parse(strIPAddress);
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(address, 12100);
                Console.WriteLine("服务器已经连接...请输入对话内容...");
                NetworkStream ns = client.GetStream();

                StreamReader sr = new StreamReader(ns);
                StreamWriter sw = new StreamWriter(ns);

                // send  
                sw.WriteLine(jsonCmd);
                sw.Flush();

                // recive  
                string recive = "";
                while (sr.Peek() != -1)
                {
                    recive += sr.ReadLine();
                }

                Dictionary<string, object> mapResult = m_serializer.Deserialize<Dictionary<string, object>>(recive);
                if ((Int32)mapResult["code"] != 20000)
                {
                    System.Windows.Forms.MessageBox.Show("设置失败");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("设置成功");
                }
            }
            finally
            {
                client.Close();
            }
        }

        /// <summary>
        /// Sends a get-log command to each checked device; only the UDP send happens here.
        /// </summary>
        private void bnGetDeviceLog_Click(object sender, EventArgs e)
        {
            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }
            foreach (ListViewItem item in deviceListview.Items)
            {

                if (item.Checked)
                {
                    string strCmd = "Factory: get log, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
        }

        /// <summary>
        /// Sends the add and delete numbers as typed to each checked device; both fields must be
        /// non-empty.
        /// </summary>
        private void bnSetCardID_Click(object sender, EventArgs e)
        {

            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }

            if (txAddNo.Text.Length == 0 || txDelNo.Text.Length == 0)
            {
                MessageBox.Show("缺少需要的数据");
                return;
            }

            foreach (ListViewItem item in deviceListview.Items)
            {
                if (item.Checked)
                {
                    string strCmd = "Factory: set cardid" +
                                ", id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text +
                                " addNo=" + txAddNo.Text +
                                " delNo=" + txDelNo.Text +
                                " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
        }

        /// <summary>
        /// Sends a read command for card IDs to each checked device; any reply is handled outside
        /// this handler.
        /// </summary>
        private void bnGetCardID_Click(object sender, EventArgs e)
        {

            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }

            foreach (ListViewItem item in deviceListview.Items)
            {

                if (item.Checked)
                {
                    string strCmd = "Factory: get cardid, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + 
                                                                    " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {

        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {

        }

        private void txAddNo_TextChanged(object sender, EventArgs e)
        {

        }

        private void label22_Click(object sender, EventArgs e)
        {

        }

        private void textBoxMac_TextChanged(object sender, EventArgs e)
        {

        }

        private void getmac_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Despite its name, returns true for any hexadecimal digit, 0-9, A-F or a-f; burnmac_Click
        /// uses it to check each MAC octet.
        /// </summary>
        bool isNumber(char num)
        {
            if (num >= '0' && num <= '9') return true;
            if (num >= 'A' && num <= 'F') return true;
            if (num >= 'a' && num <= 'f') return true;
            return false;
        }

        /// <summary>
        /// Collects every unicast address, IPv4 and IPv6, from every interface; any exception
        /// returns an empty list instead of a partial one.
        /// </summary>
        public static List<IPAddress> ByNetworkInterface()
        {
            try
            {
                NetworkInterface[] fNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                List<IPAddress> ips = new List<IPAddress>();
                foreach (NetworkInterface adapter in fNetworkInterfaces)
                {
                    foreach (var p in adapter.GetIPProperties().UnicastAddresses)
                    {
                        ips.Add(p.Address);
                    }
                }
                return ips;
            }
            catch (Exception)
            {
                return new List<IPAddress>();
            }
        }
        private void GetIP()
        {
            IPAddress[] arrIPAddresses = Dns.GetHostAddresses(Dns.GetHostName());

            foreach (IPAddress item in arrIPAddresses)
            {
            }
        }

        /// <summary>
        /// Returns the cached sGlobelLocalIP when one is set, otherwise the first IPv4 host address
        /// not named in sIgnoreLocalIpList, and caches that address.
        /// </summary>
        public static string GetLocalIp()
        {

            if (!string.IsNullOrWhiteSpace  (sGlobelLocalIP))
            {
                return sGlobelLocalIP;
            }
            var ipAddresses = Dns.GetHostEntry(Dns.GetHostName());

            if (ipAddresses != null)
            {
                foreach (var ipAddress in ipAddresses.AddressList)
                {
                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        string strGetIP = ipAddress.MapToIPv4().ToString();
                        // The ignore list may separate addresses with CR, LF, ';' or spaces; an
                        // address that matches one of these tokens exactly is skipped.
                        if (!(string.IsNullOrWhiteSpace(strGetIP) || Array.IndexOf(sIgnoreLocalIpList.Split(new char[] { '\r', '\n', ';', ' ' }), strGetIP) >= 0))
                        {
                            sGlobelLocalIP = ipAddress.MapToIPv4().ToString();
                            return ipAddress.MapToIPv4().ToString();
                        }
                    }
                }
            }
            // This fallback text is not an address, so GetLocalBroadcastIp's IPAddress.Parse
            // throws when it gets it.
            return "IP: null";
        }



        /// <summary>
        /// 根据子网掩码和ip地址计算广播地址
        /// </summary>
        /// <param name="ipAddress">IP</param>
        public static IPAddress GetBroadcast(IPAddress ipAddress, IPAddress subnetMask)
        {
            byte[] ip = ipAddress.GetAddressBytes();
            byte[] mask = subnetMask.GetAddressBytes();

            for (int i = 0; i < ip.Length; i++)
            {
                ip[i] = (byte)(~mask[i] | ip[i]);
            }

            return new IPAddress(ip);
        }

        /// <summary>
        /// 根据IP查找对应子网掩码
        /// </summary>
        public static IPAddress GetSubnetMask(IPAddress ipAdd)
        {
            // Only IPv4 unicast entries are compared, and the first interface address equal to
            // ipAdd supplies the mask.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (ipAdd.Equals(unicastIPAddressInformation.Address))
                        {
                            return unicastIPAddressInformation.IPv4Mask;
                        }
                    }
                }
            }
            // When no interface holds the address, this throws instead of returning null, so
            // callers get an exception.
            throw new ArgumentException($"没有发现该{ipAdd}对应的子网掩码");
        }

        public static string GetLocalBroadcastIp(string localIP)
        {
            IPAddress addr;
            if (!string.IsNullOrWhiteSpace(localIP))
                addr = IPAddress.Parse(localIP);
            else
                addr = IPAddress.Parse(GetLocalIp());
            IPAddress mask = GetSubnetMask(addr);
            IPAddress bc = GetBroadcast(addr, mask);

            if (FormMain.bGlobalBroadcastEnable)
            {
                return "255.255.255.255";
            }
            return bc.ToString();
        }

        /// <summary>
        /// Writes a MAC to each checked device, taking it from textBoxMac or else from mac.txt and
        /// sn-mac.txt in the working directory; any failure returns from the whole handler, so
        /// later checked rows get no command.
        /// </summary>
        private void burnmac_Click(object sender, EventArgs e)
        {

            if (deviceListview.Items.Count == 0)
            {
                MessageBox.Show("设备列表为空");
                return;
            }

            foreach (ListViewItem item in deviceListview.Items)
            {

                if (item.Checked)
                {
                    string strMac = "";
                    string[] items;

                    if (textBoxMac.Text.Length > 0)
                    {

                        // A typed MAC is used as it is for every checked row in this pass.
                        strMac = textBoxMac.Text;
                    }
                    else
                    {
                        var argv = "";
                        // The loop repeats until strMac is non-empty or an exit path is taken;
                        // each pass feeds the previous sn-mac.txt result back in as argv.
                        while (strMac == "")
                        {
                            argv = FileRead(@"./sn-mac.txt", argv, -1);
                            // When the sn-mac.txt lookup comes back empty, a single mode-1 read of
                            // mac.txt supplies the candidate and the loop ends.
                            if (argv == "")
                            {
                                strMac = FileRead(@"./mac.txt", "", 1);
                                break;
                            }
                            strMac = FileRead(@"./mac.txt", argv, 0);
                            if (strMac == "")
                            {
                                // If no candidate came back for argv, the mode -1 read of mac.txt
                                // is checked as a substring of argv; a match reports that the pool
                                // is used up, and no match starts another pass.
                                var mask = FileRead(@"./mac.txt", "", -1);
                                if (argv.IndexOf(mask) >= 0)
                                {
                                    MessageBox.Show("mac貌似已经用完了，请检查");
                                    return;
                                }
                                continue;
                            }
                            // While the mode-2 lookup of sn-mac.txt returns something for a
                            // candidate, the candidate is replaced by the next mac.txt lookup
                            // starting from it.
                            while (strMac != "" && FileRead(@"./sn-mac.txt", strMac, 2) != "")
                            {
                                strMac = FileRead(@"./mac.txt", strMac, 0);
                            }
                            if (strMac == "")
                            {
                                MessageBox.Show("mac貌似已经用完了，请检查");
                                return;
                            }
                        }
                        // An empty MAC at this point can only come from the mode-1 read after the
                        // loop was left.
                        if (strMac == "")
                        {
                            MessageBox.Show("你没有放mac.txt文件到本程序的同级目录下，所以烧录不了mac哦^_^");
                            return;
                        }
                    }
                    // A valid MAC has six colon-separated pairs of hex digits, such as
                    // "00:1a:2B:3c:4D:5e", which is then uppercased to "00:1A:2B:3C:4D:5E".
                    items = strMac.Split(':');
                    if (items.Length != 6)
                    {
                        MessageBox.Show("mac地址非法:" + strMac);
                        return;
                    }
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (items[i].Length != 2 || !isNumber(items[i][0]) || !isNumber(items[i][1]))
                        {
                            MessageBox.Show("mac地址非法:(" + strMac + ")");
                            return;
                        }
                    }
                    strMac = strMac.ToUpper();
                    // The uppercased MAC is checked against sn-mac.txt once more, so a typed
                    // address that is already recorded there is refused.
                    if (FileRead(@"./sn-mac.txt", strMac, 2) != "")
                    {
                        MessageBox.Show("这个mac地址已经烧过了:" + strMac);
                        return;
                    }
                    string strCmd = "Factory: set eth mac, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " new_mac=" + strMac + " over";
                    Console.WriteLine("发送:" + strCmd);
                    byte[] byteSend = Encoding.Default.GetBytes(strCmd);
                    UDPSend(byteSend, byteSend.Length);
                }
            }
        }
    }

}
