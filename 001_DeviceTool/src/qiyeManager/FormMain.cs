/*
 * Runs a desktop tool that finds and configures networked devices by UDP broadcast and pushes
 * upgrade files to them over TCP. Worker threads (the UDP receive loop, the timed sensor check,
 * the TCP upgrade sender and the status reader) report back by putting text into unmanaged ANSI
 * strings and calling SendMessage on this window, which they look up by its title. WndProc reads
 * and frees those strings on the UI thread, then writes the log boxes and updates the matching row
 * in the device list. Replies received over UDP are kept per sender address in dictionaries
 * guarded by a Mutex. An upgrade reads the whole file into one shared buffer and streams it as
 * length-prefixed frames.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Net.NetworkInformation;
using System.Timers;

namespace qiyeManager
{
    public partial class FormMain : Form
    {
        string iniFileName;
        /// <summary>
        /// Win32 SendMessage is synchronous: the caller waits until WndProc has handled the
        /// message, so a pointer passed in WParam or LParam is still valid when WndProc reads and
        /// frees it.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(int hWnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Returns the handle of the top-level window whose title matches exactly, or 0 if there is
        /// none; callers pass FORM_MAIN_NAME and skip their messages when the result is not
        /// positive.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        static extern int FindWindow(string lpClassName, string lpWindowName);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);
        public const string BROADCAST_IP = "192.168.1.255";
        /// <summary>
        /// Destination port of endpoint, so every UDPSend goes to this port on the broadcast
        /// address.
        /// </summary>
        public const int SERVER_RECV_PORT = 7030;
        public const int SERVER_SEND_PORT = 7040;

        private UdpClient m_udp_client;
        /// <summary>
        /// Every UDP payload received, grouped by the sender's IP text and kept in arrival order;
        /// only written while mutex is held.
        /// </summary>
        private  Dictionary<string, List<string>> mapRecvArray = new Dictionary<string, List<string>>();
        /// <summary>
        /// Last endpoint (address and source port) a datagram came from, per sender IP; it is
        /// replaced on each new datagram.
        /// </summary>
        private  Dictionary<string, IPEndPoint> mapIPPoint = new Dictionary<string, IPEndPoint>();
        private int m_iListIndex;
        private bool m_bStartServer;
        private bool m_bStarTimeCheck;
        private Dictionary<string, Dictionary<string, string>> mapBnt = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> mapIDAndIP = new Dictionary<string, string>();
        private int iAlarmOnOff = 1;
        private int downloadPicNum = 0;

        private readonly ListViewColumnSorter lvwColumnSorter;
        private  string tabPage1_Text;
        private bool AllInVersion = false;

        private string lastPath = "";
        /// <summary>
        /// Custom window message codes above the WM_USER base (0x0400); WndProc picks its branch by
        /// comparing msg.Msg with these values. For this one WParam is the payload and LParam the
        /// sender IP, and both are HGlobal strings that WndProc frees.
        /// </summary>
        private int MESSAGE_RCV = 0x1701;
        /// <summary>
        /// WParam holds an HGlobal log line that WndProc frees after appending it; LParam is
        /// unused.
        /// </summary>
        private int MESSAGE_LOG = 0x1703;
        private int MESSAGE_CHECK_BURN_LIST = 0x1704;
        //老化模拟传感器发生改变
        private int MESSAGE_SENSOR_CHECK = 0x1705;
        /// <summary>
        /// WParam holds the raw JSON status text a device sent over TCP; WndProc parses it and
        /// frees it.
        /// </summary>
        private int MESSAGE_UPGRADE_MSG = 0x1706;
        //发送文件的当前百分比
        private int MESSAGE_SEND_FILE_MSG = 0x1707;
        private int MESSAGE_RCV_FILE_MSG = 0x1708;
        /// <summary>
        /// WParam is an error code (the upgrade sender uses -1) and LParam is the device serial as
        /// an HGlobal string.
        /// </summary>
        private int MESSAGE_SHOW_ERROR_MSG = 0x1709;
        /// <summary>
        /// Destination for UDPSend. It is built from the static local IP when the form is created
        /// and rebuilt on every pass of the receive loop, so a change to sGlobelLocalIP only takes
        /// effect once that loop comes round again.
        /// </summary>
        private IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(GetLocalBroadcastIp(FormMain.sGlobelLocalIP)), SERVER_RECV_PORT);
        private bool m_bSensorThreadRun = false;

        /// <summary>
        /// Whole upgrade file held in memory and shared by every upgrade thread; filled by
        /// getAllStreamFromFile and reused for as long as lastPath still names the same file.
        /// </summary>
        private byte[] streamData;
        /// <summary>
        /// Frame type codes for the upgrade stream. Each is written as a 4-byte int in the
        /// machine's byte order, as are all lengths in the frames.
        /// </summary>
        private int TCP_UPGRADE_HEAD = 0x88;
        private int TCP_UPGRADE_FILE = 0x89;
        private int TCP_UPGRADE_END = 0x8A;
        private int TCP_UPGRADE_RESULT = 0x8B;
        /// <summary>
        /// Chunk size of 1,024,000 bytes. Every file frame carries a buffer of exactly this size,
        /// even when the chunk is smaller.
        /// </summary>
        private const int SEND_LEN = 1024*1000;

        private  Dictionary<string, object> m_mapRoot = new Dictionary<string, object>();

        static string testLogoString = null;

        /// <summary>
        /// Window title that FindWindow looks up. The constructor appends the version text, so the
        /// lookup only matches once the form shows the full title.
        /// </summary>
        private string FORM_MAIN_NAME = "qiyeManager";
        public static string sGlobelLocalIP = "";
        public static string sIgnoreLocalIpList = "";
        public static bool bGlobalBroadcastEnable;
        private string sIgnoreDeviceIpList = "";
        private string sDeviceIdSelectList = "";
        private string sDeviceTypeList = "";
        /// <summary>
        /// Guards mapRecvArray and mapIPPoint between the receive thread and any other reader.
        /// </summary>
        private Mutex mutex = new Mutex();
        private JavaScriptSerializer m_serializer = new JavaScriptSerializer();
        private string m_strKey = "zdDeviceTool_qiyeManager_key_hex";

        private IContainer components;
        private TabControl tabMain;
        private TabPage tabPageXMDeviceList;
        /// <summary>
        /// Rows are matched to devices by the text in the columnDeviceID column, and status text
        /// goes into the columnDescrip column; column positions are looked up each time with
        /// Columns.IndexOf.
        /// </summary>
        private ListView deviceListview;
        private Button BnSearchDevice;
        private ColumnHeader columnDeviceID;
        private CheckBox checkBoxAll;
        private Label label2;
        private Label label3;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Button buttonSetServer;
        private Button buttonSetNet;
        private TextBox textBoxDNS;
        private TextBox textBoxGateway;
        private TextBox textBoxMask;
        private TextBox textBoxPsw;
        private TextBox textBoxServerAddr;
        private CheckBox checkBoxAuto;
        private TextBox textBoxLog;
        private TextBox textBoxIP;
        private Label label1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPageBurn;
        private TabPage tabPageUpgrade;
        private ColumnHeader columnDescrip;
        private ColumnHeader columnDeviceType;
        private ColumnHeader columnIP;
        private ColumnHeader columnServer;
        private Button bnBurnScreen;
        private TextBox textBoxBurnLog;
        private Button buttonReset;
        private Button bnTestCloseDoor;
        private Button bnTestDoorOpen;
        private Button bntestSensor0;
        private Button bnTestScreen;
        private Button buttonUpdate;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private Button bnClearLog;
        private Button buttonOpenAutoScreen;
        private TabPage tabPageDeviceID;
        private TextBox textNewSerial;
        private Label label9;
        private TextBox textOldSerial;
        private Label label8;
        private Button bnGetSerial;
        private Button bnSaveKeyFile;
        private GroupBox groupBox5;
        private TextBox textKeyCode;
        private Label label12;
        private TextBox textKeyUser;
        private Label label11;
        private Button bnLoadKeyFile;
        private GroupBox groupBox6;
        private Button bnWrite2Device;
        private Button bnRecover;
        private Label label13;
        private Button bnScan;
        private TextBox textFilePath;
        private TextBox textUplog;
        private Label label14;
        private TabPage tabPagePrint;
        private Button bnPrint;
        private Label label10;
        private ComboBox combPrintDevice;
        private Button bnRefesh;
        private TextBox textModelPath;
        private Label label17;
        private Button bnImportPrintModel;
        private Label label15;
        private TextBox textBoxDeviceID;
        private ColumnHeader columnPswd;
        private TextBox textUpdateDeviceIDList;
        private TabPage tabPageLight;
        private Button bnLightSet;
        private TextBox textLight;
        private Label label16;
        private Label label18;
        private TextBox textVolume;
        private Button bnSetVolume;
        private TabPage tabPageQiye;
        private TextBox txQRURL;
        private Label label19;
        private TextBox txSecreteNo;
        private Label label20;
        private Button BnSet;
        private TextBox textBoxDeviceSerial;
        private Label label21;
        private ColumnHeader columnChangeID;
        private Button bnClearSet;
        private Button button1;
        private TabPage tabPageDeviceLog;
        private Button bnGetDeviceLog;
        private TextBox txDeviceLog;
        private TabPage tabPageCard;
        private TextBox txAddNo;
        private Label label22;
        private Label label23;
        private TextBox txDelNo;
        private Button bnSetCardID;
        private Button bnGetCardID;
        private Button button2;
        private TabPage tabPageMac;
        private Button burnmac;
        private TextBox textBoxMac;
        private TabPage tabPageDebug;
        private Button buttonCaptureScreen;
        private Button buttonGetPic;
        private Button buttonGetLogs;
        private ColumnHeader columnMac;
        private Button buttonLedG;
        private Button buttonLedR;
        private Button buttonLedW;
        private Button buttonLedWRGB;
        private Button buttonScreenSaver;
        private Label label24;
        private TextBox textLedW;
        private Button bnLightLedW;
        private Label label_IP;
        private TabPage tabPage2;
        private TextBox textBoxIgnoreDeviceIpList;
        private Button buttonCleanLog;
        private Label label26;
        private Label label25;
        private TextBox textBoxDeviceTypeList;
        private ToolTip toolTip1;
        private Button buttonFilterSave;
        private TextBox textBoxIgnoreLocalIpList;
        private Label label27;
        private CheckBox checkBoxAutoNewest;
        private Button buttonTest;
        private Label label28FwName;
        private Button buttonReboot;
        private CheckBox checkBoxMD5;
        private Label labelMD5;
        private Label labelFileModifyTime;
        private Button buttonEXE;
        private Button buttonAlarm;
        private TextBox textBoxServerPort;
        private Label label28;
        private ColumnHeader columnPort;
        private ComboBox comboBoxIP;
        private TextBox textBoxWifiPswd;
        private TextBox textBoxWifiName;
        private Label label30;
        private Label label29;
        private Button buttonWifiSet;
        private Button buttonAlarmOFF;
        private Button buttonAlarmON;
        private Button buttonBtMacBind;
        private TextBox textBoxBtLockMac;
        private Label label31;
        private Button btn_bodyradar;
        private TextBox textBox_BodyRadar;
        private Label label32;
        private Button btn_bodyradar2;
        private TextBox textBox_BodyRadar2;
        private Label label33;
        private Button BTIN_LOCK_RESET;

        public FormMain()
        {
            // The suffix is added before InitializeComponent so that FORM_MAIN_NAME already holds
            // the full title that the worker threads search for.
            FORM_MAIN_NAME += "        V1.0." + GetCompileVersion();
            InitializeComponent();
            lvwColumnSorter = new ListViewColumnSorter();
            // Keeps the tab caption as InitializeComponent set it.
            tabPage1_Text =tabPage1.Text;
            labelMD5.Text = "";
            labelFileModifyTime.Text = "";
        }

        private string GetCompileVersion()
        {
            DateTime dt = Convert.ToDateTime(File.GetLastWriteTime(this.GetType().Assembly.Location).ToString());
            string str = (dt.Year - 2000).ToString() + "." + dt.DayOfYear.ToString();
            return str;
        }

        /// <summary>
        /// Downloads url into a ".temp" file inside a "tempbsfolder" folder next to path, then
        /// moves it into place. Returns true on success; any exception is written to the console
        /// and gives false.
        /// </summary>
        public bool HttpDownload(string url, string path)
        {
            //临时文件夹文件
            string tempPath = Path.GetDirectoryName(path) + @"\tempbsfolder";
            Directory.CreateDirectory(tempPath);  //创建临时文件目录
            string tempFile = tempPath + @"\" + Path.GetFileName(path) + ".temp"; //临时文件

            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);    //存在则删除
            }

            // Any existing target is removed before the request is made, so a failed download
            // leaves no file at path.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            FileStream fs = null;
            System.Net.WebResponse ress = null;
            try
            {
                // The temp file was just deleted, so opening it in Append mode starts with an
                // empty file.
                fs = new FileStream(tempFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                //网络请求
                System.Net.WebRequest webres = System.Net.WebRequest.Create(url) as HttpWebRequest;
                //获取相应
                ress = webres.GetResponse() as HttpWebResponse;
                //获取网络流
                Stream responseStream = ress.GetResponseStream();
                // Copies the response in 1 KB reads until Read returns 0, which marks the end of
                // the body.
                byte[] bArr = new byte[1024];
                int size = responseStream.Read(bArr, 0, bArr.Length);
                while (size > 0)
                {
                    fs.Write(bArr, 0, size);
                    size = responseStream.Read(bArr, 0, bArr.Length);
                }
                // The file is closed before File.Move because the move needs the write handle
                // released; the second Close in finally does no harm.
                fs.Close();
                responseStream.Close();

                File.Move(tempFile, path);		//临时文件转换为正式文件
                Directory.Delete(tempPath);		//删除临时文件夹
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
            finally
            {
                if (fs != null) fs.Close();
                if (ress != null) ress.Close();
            }

        }

        /// <summary>
        /// Receive loop for the UDP socket, which runs until m_bStartServer is cleared. Each
        /// datagram is stored under the sender's IP and handed to WndProc as MESSAGE_RCV.
        /// </summary>
        private void ThreadRecvUDP()
        {
            int hWnd;
            // The handle is looked up once, so if the title does not match at thread start, no
            // datagram is forwarded to the UI for the life of this thread.
            hWnd = FindWindow(null, FORM_MAIN_NAME);
            Console.WriteLine("ThreadRecvUDP Exit here, sGlobelLocalIP = " + sGlobelLocalIP);
            while (m_bStartServer)
            {
                Console.WriteLine("ThreadRecvUDP running.....");
                endpoint = new IPEndPoint(IPAddress.Parse(GetLocalBroadcastIp(FormMain.sGlobelLocalIP)), SERVER_RECV_PORT);
                try
                {
                    IPEndPoint remote = endpoint;
                    // Receive blocks until a datagram arrives and overwrites remote with the
                    // actual sender, so the endpoint passed in only supplies the variable.
                    Byte[] recv = m_udp_client.Receive(ref remote);
                    String value = Encoding.Default.GetString(recv);

                    // The mutex stays held through SendMessage, so the dictionaries stay locked
                    // until WndProc has logged and handled the reply.
                    mutex.WaitOne();
                    if (!mapRecvArray.ContainsKey(remote.Address.ToString()))
                    {
                        mapRecvArray[remote.Address.ToString()] = new List<string>();
                    }
                    mapRecvArray[remote.Address.ToString()].Add(value);
                    mapIPPoint[remote.Address.ToString()] = remote;
                    Console.WriteLine("\r\n===>" + remote.Address.ToString() + ":" + value);
                    if (hWnd > 0)
                    {
                        // The two HGlobal strings now belong to WndProc, which frees them: the
                        // payload goes in WParam and the IP text in LParam.
                        SendMessage(hWnd, MESSAGE_RCV, Marshal.StringToHGlobalAnsi(value), Marshal.StringToHGlobalAnsi(remote.Address.ToString()));
                    }
                    mutex.ReleaseMutex();
                }
                catch (SocketException e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            Console.WriteLine("ThreadRecvUDP Exit here");
        }

        /// <summary>
        /// Pads the text with '0' up to 32 characters, cuts it to 32, and returns the UTF-8 bytes.
        /// For example, "abc" becomes "abc" followed by 29 zeros, which is 32 bytes and selects
        /// AES-256. Non-ASCII characters make the byte count exceed 32, and the key setter then
        /// rejects it.
        /// </summary>
        public static byte[] GetKey(string pwd)
        {
            for (; pwd.Length < 32; pwd += "0");
            pwd = pwd.Substring(0, 32);
            return Encoding.UTF8.GetBytes(pwd);

        }
        //AES加密
        public static string AesEncrypt(string str, string key)
        {
            // Null or empty input returns null and is never encrypted.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);
            // ECB mode uses no IV, so the same text and key always give the same Base64 output.
            // With a 16-byte block and PKCS7, 5 input bytes become 16 output bytes, or 24 Base64
            // characters.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = GetKey(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        //AES解密
        public static string AesDecrypt(string str, string key)
        {
            // Null or empty input returns null. Text that is not valid Base64 throws
            // FormatException before any decryption.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = GetKey(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            ICryptoTransform cTransform = rm.CreateDecryptor();
            // A wrong key normally shows up here as a CryptographicException when the PKCS7
            // padding fails to check.
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }
        /// <summary>
        /// Timer loop that never ends: every 5 seconds, while m_bSensorThreadRun is set and the
        /// window was found, it asks WndProc to send a sensor-switch command, always with value 0.
        /// </summary>
        private void ThreadSensorTest()
        {
            int hWnd;
            hWnd = FindWindow(null, FORM_MAIN_NAME);
            while (true)
            {
                if(m_bSensorThreadRun && hWnd>0)
                {
                    SendMessage(hWnd, MESSAGE_SENSOR_CHECK, new IntPtr(0), IntPtr.Zero);
                }
                Thread.Sleep(5000);
            }
        }


        /// <summary>
        /// Poll with a 1000-microsecond timeout returns true when data is readable or the peer has
        /// closed; readable with 0 bytes available means closed. The socket counts as online only
        /// when that case does not hold and Connected is true.
        /// </summary>
        private bool IsOnline(TcpClient c)
        {
            return !(c.Client.Poll(1000, SelectMode.SelectRead) && c.Client.Available == 0) && c.Client.Connected;
        }

        /// <summary>
        /// Reads status frames from a device socket: a 4-byte length that counts itself, then
        /// length-4 bytes of JSON. A length of 50, for example, is followed by 46 bytes.
        /// </summary>
        private void ThreadTCPReading(object obj)
        {
            Socket socket=obj as Socket;
            int hWnd=FindWindow(null,FORM_MAIN_NAME);
            byte[] head = new byte[4];
            string message;
            while (socket.Connected)
            {
                try
                {
                    // A new reader is made on each pass; NetworkStream does not own the socket
                    // here, so the socket stays open between frames.
                    BinaryReader reader = new BinaryReader(new NetworkStream(socket));
                    head = reader.ReadBytes(4);
                    int retLen = head.Length;
                    if(retLen < 0)
                    {
                        break;
                    }
                    // If the peer closed early, ReadBytes returns fewer than 4 bytes, ToInt32
                    // throws, and the catch below ends the loop.
                    int len = BitConverter.ToInt32(head, 0);
                    byte[] recv = reader.ReadBytes(len - 4);
                    retLen = recv.Length;
                    if (retLen < 0)
                    {
                        break;
                    }

                    string value = Encoding.Default.GetString(recv);
                    // The raw text goes to WndProc first, which parses it again to update the
                    // device row; parsing here only decides when to stop.
                    SendMessage(hWnd, MESSAGE_UPGRADE_MSG, Marshal.StringToHGlobalAnsi(value), IntPtr.Zero);
                    Dictionary<String, Object> root = m_serializer.Deserialize<Dictionary<String, Object>>(value);
                    string serialid = root["serial"].ToString();
                    // The casts need "err" and "process" to be JSON integers; any other type
                    // throws, and the catch closes the socket.
                    int error = (System.Int32)root["err"];
                    int process = (System.Int32)root["process"];
                    message = root["msg"].ToString();
                    // Reading stops after progress 100 or the "upgrade finished" message.
                    if(process == 100 || message == "upgrade finished")
                    {
                        socket.Close();
                        break;
                    }
                }
                catch (Exception e)
                {
                    // The stack-trace slice keeps only the text after the last backslash, which is
                    // the file name and line of the innermost frame.
                    Console.WriteLine("空间名：" + e.Source + "；\n方法名：" + e.TargetSite + "\n故障点：" + e.StackTrace.Substring(e.StackTrace.LastIndexOf("\\") + 1, e.StackTrace.Length - e.StackTrace.LastIndexOf("\\") - 1) + "\n错误提示：" + e.Message);
                    break;
                }
                
            }
            socket.Close();
            Console.WriteLine("thread quit");
        }

        /// <summary>
        /// The Synchronized attribute locks this instance for the whole call, so one thread at a
        /// time fills streamData. lastPath caches the file: asking for the same path again returns
        /// true without reading, so a file changed on disk is not reloaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private bool getAllStreamFromFile(string path)
        {
            if (path == lastPath)
            {
                return true;
            }
            while ( lastPath == "reading")
            {
                Thread.Sleep(100);
            }
            if ( path == lastPath)
            {
                return true;
            }
            // The "reading" marker stands in for a path while the buffer is incomplete, so no
            // caller takes a half-filled streamData as cached.
            lastPath = "reading";
            try
            {
                BinaryReader br = new BinaryReader(new System.IO.FileStream(path,FileMode.Open,FileAccess.Read));
                long length = br.BaseStream.Length;
                streamData = new Byte[length];
                // A single Read must fill the whole buffer; on a short read lastPath is reset so
                // the next call tries again.
                if (br.Read(streamData,0,streamData.Length)!= streamData.Length)
                {
                    br.Close();
                    lastPath = "";
                    MessageBox.Show("读取文件失败了。。。");
                    return false;
                }
                br.Close();
                lastPath = path;
            }
            catch (Exception e)
            {
                string err = "原因：\n\t" + e.Message +
                    "\n\n空间名：\n\t" + e.Source + "；\n方法名：\n\t" + e.TargetSite +
                    "\n故障点：\n\t" + e.StackTrace.Substring(e.StackTrace.LastIndexOf("\\") + 1, e.StackTrace.Length - e.StackTrace.LastIndexOf("\\") - 1)+"\n";
                Console.WriteLine(err);
                // After an exception the user is told, a new process of the same executable is
                // started, and this one exits.
                MessageBox.Show("错误:\n\t下载异常，无法继续下载，点击确定后本软件将自动重启\r\n\r\n" + err);
                System.Diagnostics.Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);//重新启动
                System.Windows.Forms.Application.Exit();//关闭已经启动的程序。
                return false;
            }
            return true;
        }

        /// <summary>
        /// Carries the socket, file path and serial into ThreadTCPUpgrade as the single object a
        /// parameterized thread start accepts; it is boxed there and unboxed again.
        /// </summary>
        struct UpgradeThreadPack
        {
            public Socket client;
            public string filepath;
            public string serial;
            public UpgradeThreadPack(Socket client__,string filepath__,string serial__)
            {
                client = client__;
                filepath = filepath__;
                serial = serial__;
            }
        };
        /// <summary>
        /// Sends one upgrade over a connected socket in this order: a head frame with the file
        /// name, file frames, then an end frame. It then holds the connection open before closing
        /// it, and reports progress or failure to WndProc by serial.
        /// </summary>
        private void ThreadTCPUpgrade(object obj)
        {
            int hWnd = FindWindow(null, FORM_MAIN_NAME);
            UpgradeThreadPack upTPack = (UpgradeThreadPack)obj;
            Socket socket = upTPack.client;
            if (!getAllStreamFromFile(upTPack.filepath))
            {
                socket.Close();
                return;
            }
            byte[] bArrySend = new byte[SEND_LEN];
            int retLen=0;
            byte[] headType = BitConverter.GetBytes(TCP_UPGRADE_HEAD);
            // Only the part after the last backslash is sent as the name.
            string[] filenamePaths = upTPack.filepath.Split('\\');
            string filename = filenamePaths[filenamePaths.Length - 1];
            byte[] filenameByte = Encoding.Default.GetBytes(filename);
            byte[] filenameLengthByte = BitConverter.GetBytes(filenameByte.Length);
            // Head layout is [total length][type][name length][name bytes], and the total counts
            // the length field itself. The name "a.bin" (5 bytes) gives 4 + 4 + 5 + 4 = 17.
            byte[] headSend = BitConverter.GetBytes(headType.Length + filenameByte.Length + filenameLengthByte.Length + 4)//len
                .Concat(headType)//type
                .Concat(filenameLengthByte)//length
                .Concat(filenameByte).ToArray();//string
            try
            {
                socket.Send(headSend);
                int length = streamData.Length;
                int todoLen = length;
                float send=0;
                // Example: a file of 2,500,000 bytes is sent as chunks of 1,024,000, 1,024,000 and
                // 452,000 bytes, with progress 40, 81 and 100. An empty file skips the loop, so no
                // percent is sent, only the end frame with length 0.
                while (todoLen > 0)
                {
                    retLen = todoLen > SEND_LEN ? SEND_LEN : todoLen;
                    Array.Copy(streamData, streamData.Length - todoLen, bArrySend, 0, retLen);
                    todoLen -= SEND_LEN;
                    byte[] fileType = BitConverter.GetBytes(TCP_UPGRADE_FILE);
                    send += retLen;
                    float process = send / length * 100;
                    byte[] processByte = BitConverter.GetBytes((int)process);
                    byte[] lenByte = BitConverter.GetBytes(retLen);
                    // Each frame is [total][type][percent][chunk length][the full SEND_LEN
                    // buffer], so its total is always 1,024,016 bytes. The receiver must use the
                    // chunk-length field; bytes past it are left over from the previous chunk.
                    byte[] filePacket = BitConverter.GetBytes(fileType.Length + processByte.Length + lenByte.Length + 4 + bArrySend.Length)//len
                        .Concat(fileType)//type
                        .Concat(processByte)//length
                        .Concat(lenByte)
                        .Concat(bArrySend).ToArray();//file
                    socket.Send(filePacket);
                    int sendPercent = (int)process;
                    SendMessage(hWnd, MESSAGE_SEND_FILE_MSG, (IntPtr)sendPercent, Marshal.StringToHGlobalAnsi(upTPack.serial));
                }
                Byte[] endType = BitConverter.GetBytes(TCP_UPGRADE_END);
                Byte[] lengthByte = BitConverter.GetBytes(length);
                // End frame is [12][type][file length], so the device can check it against the
                // bytes it received.
                Byte[] endSend = BitConverter.GetBytes(endType.Length + lengthByte.Length + 4)//len
                .Concat(endType)//type
                .Concat(lengthByte).ToArray();//file
                socket.Send(endSend);

                // The connection stays open for 80 seconds after the end frame before it is shut
                // down.
                System.Threading.Thread.Sleep(80000);
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("空间名：" + e.Source + "；\n方法名：" + e.TargetSite + "\n故障点：" + e.StackTrace.Substring(e.StackTrace.LastIndexOf("\\") + 1, e.StackTrace.Length - e.StackTrace.LastIndexOf("\\") - 1) + "\n错误提示：" + e.Message);
                // Any failure while sending is reported as code -1, which WndProc shows as the
                // device being offline.
                SendMessage(hWnd, MESSAGE_SHOW_ERROR_MSG, (IntPtr)(-1), Marshal.StringToHGlobalAnsi(upTPack.serial));
                socket.Close();
            }
        }

        //处理消息
        protected override void WndProc(ref Message msg)
        {
            // SendMessage delivers on the UI thread, so every branch may touch controls, and each
            // branch frees the HGlobal strings it was handed.
            if (msg.Msg == MESSAGE_RCV)
            {
                string ip = Marshal.PtrToStringAnsi(msg.LParam);
                string value = Marshal.PtrToStringAnsi(msg.WParam);
                Marshal.FreeHGlobal(msg.LParam);
                Marshal.FreeHGlobal(msg.WParam);

                // The log box is cleared before appending once it passes 4096 characters, which
                // keeps it from growing without bound.
                if (textBoxLog.TextLength > 4096)
                {
                    ClearLog();
                }
                Log(DateTime.Now.ToString() + " 接收：");
                Log("   " + value);
                Log("   from " + ip);

                DelReply(ip, value);
               
            }else if(msg.Msg == MESSAGE_LOG)
            {
                string result = Marshal.PtrToStringAnsi(msg.WParam);
                Marshal.FreeHGlobal(msg.WParam);
                Log(result);
            }else if(msg.Msg == MESSAGE_SENSOR_CHECK)
            {
                // The sensor value arrives in WParam as a plain number. One broadcast command goes
                // out per checked row; UDPSend sends its own MESSAGE_LOG from this same thread,
                // which Win32 handles by calling WndProc directly, so those log lines appear at
                // once.
                Log("msg MESSAGE_SENSOR_CHECK \n");
                IntPtr retValue = msg.WParam;
                int sensor = retValue.ToInt32();

                foreach (ListViewItem item in deviceListview.Items)
                {
                    if (item.Checked)
                    {
                        // A row with ID X and sensor 0 gives "Factory: switch camera, id=X
                        // value=0".
                        string data = "Factory: switch camera, id=" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text + " value="+ sensor.ToString();
                        Console.WriteLine("发送:" + data);
                        Log("发送:" + data);
                        LogBurn("老化日志： 切换Sensor" + sensor.ToString() + "设备ID:" + item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text);
                        byte[] bArry = Encoding.Default.GetBytes(data);
                        UDPSend(bArry, bArry.Length);
                    }
                }
            }else if(msg.Msg == MESSAGE_UPGRADE_MSG)
            {
                string value = Marshal.PtrToStringAnsi(msg.WParam);
                Marshal.FreeHGlobal(msg.WParam);
                // Parses the same JSON the reader thread parsed and updates only the first row
                // whose ID equals "serial". err 0 shows start, progress or done; any other err
                // shows the failure message. buttonUpdate is enabled again on progress 100 or an
                // error.
                Dictionary<String, Object> root = m_serializer.Deserialize<Dictionary<String, Object>>(value);
                string serialid = root["serial"].ToString();
                int error = (System.Int32)root["err"];
                int process = (System.Int32)root["process"];
                string message = root["msg"].ToString();

                foreach (ListViewItem item in deviceListview.Items)
                {
                    if (item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text == serialid)
                    {
                        if (error == 0){
                            if(process == 0)
                            {
                                item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "开始更新";
                            }
                            else if(process == 100)
                            {
                                item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "更新完成";
                                buttonUpdate.Enabled = true;
                            }
                            else
                            {
                                item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "进度:" + process.ToString();
                            }
                        }
                        else
                        {
                            item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "更新失败:" + message;
                            buttonUpdate.Enabled = true;
                        }
                        break;
                    }
                }
                // The closing note is written even when no row matched the serial.
                if( root["msg"].ToString() =="upgrade finished")
                {
                    textUplog.AppendText("\r\n");
                    textUplog.AppendText("关闭连接,设备id:" + serialid);
                }
            }else if(msg.Msg == MESSAGE_SEND_FILE_MSG)
            {
                // Progress 0 and 100 get fixed texts; any other value is shown as a number.
                IntPtr retValue = msg.WParam;
                int sendPercent = retValue.ToInt32();
                string data = Marshal.PtrToStringAnsi(msg.LParam);
                Marshal.FreeHGlobal(msg.LParam);
                foreach (ListViewItem item in deviceListview.Items)
                {
                    if (item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text == data)
                    {
                        if (sendPercent == 0)
                        {
                            item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "开始下载软件";
                        }
                        else if (sendPercent == 100)
                        {
                            item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "设备正在更新软件";
                        }
                        else
                        {
                            item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "下载中:" + sendPercent.ToString();
                        }
                        break;
                    }
                }
            }else if(msg.Msg == MESSAGE_SHOW_ERROR_MSG)
            {
                IntPtr retValue = msg.WParam;
                int errorCode = retValue.ToInt32();
                string data = Marshal.PtrToStringAnsi(msg.LParam);
                Marshal.FreeHGlobal(msg.LParam);
                foreach (ListViewItem item in deviceListview.Items)
                {
                    if (item.SubItems[deviceListview.Columns.IndexOf(columnDeviceID)].Text == data)
                    {
                        // -1 is the code ThreadTCPUpgrade sends when a send fails; other codes are
                        // shown as they are.
                        if (errorCode == -1)
                        {
                            item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "设备离线，请重试";
                        }
                        else
                        {
                            item.SubItems[deviceListview.Columns.IndexOf(columnDescrip)].Text = "ErrCode:" + errorCode.ToString();
                        }
                        break;
                    }
                }
            }
            // Every message, custom ones included, is also passed to the base handler.
            base.WndProc(ref msg);
        }

        /// <summary>
        /// Logs the payload through MESSAGE_LOG and then sends the first nLen bytes to endpoint;
        /// the log line shows the whole buffer, whatever nLen is.
        /// </summary>
        private void UDPSend(Byte[] byteSendbuff, int nLen)
        {

            int hWnd;
            hWnd = FindWindow(null, FORM_MAIN_NAME);
            if (hWnd > 0)
            {
                SendMessage(hWnd, MESSAGE_LOG, Marshal.StringToHGlobalAnsi(DateTime.Now.ToString() + " 发送:"), IntPtr.Zero);
                SendMessage(hWnd, MESSAGE_LOG, Marshal.StringToHGlobalAnsi("   " + Encoding.Default.GetString(byteSendbuff)), IntPtr.Zero);
            }

            m_udp_client.Send(byteSendbuff, nLen, endpoint);
        }

        /// <summary>
        /// File.AppendText creates the file if it is missing and appends UTF-8 text; the writer is
        /// flushed and closed before returning, so each call opens and releases the file on its
        /// own.
        /// </summary>
        public static void FileAdd(string Path, string strings)
        {
            //判断文件存在不，不存在则创建
            //文件地址，文件名和类型         
            StreamWriter sw = File.AppendText(Path);
            sw.Write(strings);
            sw.Flush();
            sw.Close();
            sw.Dispose();
        }
    }
}
