// Stand-in for the factory devices (door/camera terminals) that qiyeManager configures.
// Not a device: it simulates several of them, each on its own loopback address, and answers the
// tool exactly as the tool's code parses it (UDP 7030 commands, TCP 7040 firmware upgrade,
// TCP 12100 settings reset, HTTP 45623 pictures and log files). It keeps the state that the
// commands change and records every command it applies in the device's log.
// usage: DeviceStandIn.exe [devices file]   (default: devices.txt beside the program)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DeviceStandIn
{
    public class Device
    {
        public string Address, Id, OriginalId, Hardware, FwVer, Mac, Server, Port, Password, ChangeId;
        public readonly Dictionary<string, string> State = new Dictionary<string, string>();
        public readonly List<string> Log = new List<string>();
        public readonly List<KeyValuePair<string, byte[]>> Pictures = new List<KeyValuePair<string, byte[]>>();
        public string FirmwareName;
        public byte[] Firmware;
        internal string[] Defaults;
        internal UdpClient Udp;

        public Device(string[] f)
        {
            Defaults = f;
            Address = f[0]; Id = OriginalId = f[1]; Hardware = f[2]; FwVer = f[3]; Mac = f[4];
            Server = f[5]; Port = f[6]; Password = f[7]; ChangeId = f[8];
        }

        public string[] LogLines()
        {
            lock (this) return Log.ToArray();
        }
    }

    public class StandIn
    {
        public const int CMD_PORT = 7030, UPGRADE_PORT = 7040, SETTINGS_PORT = 12100, HTTP_PORT = 45623;
        public readonly List<Device> Devices = new List<Device>();

        public StandIn(string devicesFile)
        {
            foreach (string line in File.ReadAllLines(devicesFile))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 9 && !f[0].StartsWith("#"))
                {
                    Devices.Add(new Device(f));
                }
            }
        }

        public void Start()
        {
            UdpClient commands = new UdpClient(new IPEndPoint(IPAddress.Loopback, CMD_PORT));
            Background(() => ReceiveCommands(commands, Devices));
            foreach (Device device in Devices)
            {
                IPAddress address = IPAddress.Parse(device.Address);
                device.Udp = new UdpClient(new IPEndPoint(address, CMD_PORT));
                Device d = device;
                Background(() => ReceiveCommands(d.Udp, new[] { d }));
                Listen(address, UPGRADE_PORT, client => Upgrade(d, client));
                Listen(address, SETTINGS_PORT, client => Settings(d, client));
                HttpListener http = new HttpListener();
                http.Prefixes.Add("http://" + device.Address + ":" + HTTP_PORT + "/");
                http.Start();
                Background(() => ServeFiles(d, http));
            }
        }

        private static void Background(ThreadStart body)
        {
            new Thread(() => { try { body(); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        private void Listen(IPAddress address, int port, Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(address, port);
            listener.Start();
            Background(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Background(() => { using (client) serve(client); });
                }
            });
        }

        // ---- UDP 7030 ----

        /// <summary>Commands to the broadcast address reach every device; those sent to a device's own address, that device.</summary>
        private void ReceiveCommands(UdpClient udp, IList<Device> devices)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data = udp.Receive(ref from);
                string text = Encoding.Default.GetString(data);
                if (text.StartsWith("ActReq: are you online?"))
                {
                    foreach (Device d in devices)
                    {
                        Reply(d, from, "ActResp: yes I am online id=" + d.Id + " server=" + d.Server + " port=" + d.Port + " password=" + d.Password
                            + " Hardware=" + d.Hardware + " enable_change_id=" + d.ChangeId + " fwVer=" + d.FwVer + " mac=" + d.Mac);
                    }
                    continue;
                }
                Match m = Regex.Match(text, @"^(?:ActReq|Factory): ([^,]+), id=([0-9a-z]+)(.*)$", RegexOptions.Singleline);
                Device device = m.Success ? devices.FirstOrDefault(d => d.Id == m.Groups[2].Value) : null;
                if (device != null)
                {
                    string reply;
                    lock (device) reply = Apply(device, m.Groups[1].Value.Trim(), Params(m.Groups[3].Value), text);
                    if (reply != null) Reply(device, from, reply);
                }
            }
        }

        private static Dictionary<string, string> Params(string text)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(text, @"(\w+)[=:] ?(\S*)"))
            {
                p[m.Groups[1].Value] = m.Groups[2].Value;
            }
            return p;
        }

        private static void Reply(Device d, IPEndPoint to, string text)
        {
            byte[] data = Encoding.Default.GetBytes(text);
            d.Udp.Send(data, data.Length, to);
        }

        private static void Record(Device d, string command)
        {
            d.Log.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + command);
        }

        private static string Get(Dictionary<string, string> p, string key)
        {
            string value;
            return p.TryGetValue(key, out value) ? value : "";
        }

        /// <summary>Applies one command to the device; returns the reply the tool parses, or null.</summary>
        private string Apply(Device d, string name, Dictionary<string, string> p, string text)
        {
            string[] keys = { "server", "password", "port", "dhcp", "ip", "mask", "gw", "dns", "ssid", "pswd", "alarm", "light", "volume", "addNo", "delNo", "mac", "serete", "url" };
            switch (name)
            {
                case "activate device":
                    d.Server = Get(p, "server"); d.Password = Get(p, "password"); d.Port = Get(p, "port");
                    break;
                case "set ip address":
                case "connect wifi":
                case "set alarm":
                case "set cardid":
                case "set qiye_info":
                    foreach (string key in keys.Where(p.ContainsKey)) d.State[key] = p[key];
                    break;
                case "test door":
                case "switch camera":
                    d.State[name.Split(' ')[1]] = Get(p, "value");
                    break;
                case "test led white":
                case "test led red":
                case "test led green":
                case "test led wrgb":
                    d.State["led " + name.Split(' ')[2]] = Get(p, "value");
                    break;
                case "screen always open":
                case "screen audo close":
                case "screenSaver":
                    d.State["screen"] = name;
                    break;
                case "device reset":
                case "device reboot":
                    d.State[name] = (int.Parse(d.State.ContainsKey(name) ? d.State[name] : "0") + 1).ToString();
                    break;
                case "device log clear":
                    d.Log.Clear();
                    return null;
                case "set hpi light":
                case "set led light white":
                    d.State[name] = Get(p, "light");
                    break;
                case "set void":
                    d.State["volume"] = Get(p, "volume");
                    break;
                case "connect blelock":
                case "set bodychk":
                case "set bodychk2":
                    d.State[name] = Get(p, "mac");
                    break;
                case "retset blelock":
                    d.State["connect blelock"] = "";
                    break;
                case "captureScreen":
                    string picture = "cap_" + d.Id + "_" + DateTime.Now.Ticks + ".jpg";
                    d.Pictures.Add(new KeyValuePair<string, byte[]>(picture, Encoding.ASCII.GetBytes("screen of " + d.Id + " " + DateTime.Now.ToString("o"))));
                    break;
                case "startHttp":
                    d.State["http"] = "1";
                    break;
                case "getPic":
                    string delete = Get(p, "DelfileName");
                    if (delete != "")
                    {
                        d.Pictures.RemoveAll(x => x.Key == delete);
                        Record(d, text);
                    }
                    return "ActResp: getPic sn:" + d.Id + " ip=" + d.Address + " fileName=" + (d.Pictures.Count > 0 ? d.Pictures[0].Key : "NA");
                case "get log":
                    return "ActResp: get log id=" + d.Id + "\r\n" + string.Join("\r\n", d.Log);
                case "get cardid":
                    return "ActResp: get cardid id=" + d.Id + " addNo=" + (d.State.ContainsKey("addNo") ? d.State["addNo"] : "0") + " delNo=" + (d.State.ContainsKey("delNo") ? d.State["delNo"] : "0");
                case "set device id":
                    Record(d, text);
                    if (d.ChangeId != "1")
                    {
                        return "ActResp: set device id failed, id=" + d.Id;
                    }
                    d.Id = Get(p, "new_serial");
                    return "ActResp: set device id OK, id=" + d.Id;
                case "recover device id":
                    Record(d, text);
                    d.Id = d.OriginalId;
                    return "ActResp: recover device id OK, id=" + d.Id;
                case "set eth mac":
                    d.Mac = Get(p, "new_mac");
                    Record(d, text);
                    return "ActResp: set device mac sn:" + d.Id + " mac=" + d.Mac;
                default:
                    return null;
            }
            Record(d, text);
            return name == "set qiye_info" ? text : null;
        }

        // ---- TCP 7040: firmware upgrade ----

        private static int ReadInt(Stream s)
        {
            return BitConverter.ToInt32(ReadBytes(s, 4), 0);
        }

        private static byte[] ReadBytes(Stream s, int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int n = s.Read(buffer, done, count - done);
                if (n <= 0) throw new EndOfStreamException();
                done += n;
            }
            return buffer;
        }

        private static void Progress(Device d, Stream s, int err, int process, string msg)
        {
            byte[] json = Encoding.Default.GetBytes("{\"serial\":\"" + d.Id + "\",\"err\":" + err + ",\"process\":" + process + ",\"msg\":\"" + msg + "\"}");
            s.Write(BitConverter.GetBytes(json.Length + 4), 0, 4);
            s.Write(json, 0, json.Length);
            s.Flush();
        }

        private void Upgrade(Device d, TcpClient client)
        {
            NetworkStream s = client.GetStream();
            MemoryStream file = new MemoryStream();
            string name = "";
            while (true)
            {
                int length = ReadInt(s);
                byte[] frame = ReadBytes(s, length - 4);
                int type = BitConverter.ToInt32(frame, 0);
                if (type == 0x88)
                {
                    int nameLength = BitConverter.ToInt32(frame, 4);
                    name = Path.GetFileName(Encoding.Default.GetString(frame, 8, nameLength).Replace('\\', '/'));
                    Progress(d, s, 0, 0, "upgrade start");
                }
                else if (type == 0x89)
                {
                    int percent = BitConverter.ToInt32(frame, 4);
                    int chunk = BitConverter.ToInt32(frame, 8);
                    file.Write(frame, 12, chunk);
                    Progress(d, s, 0, Math.Min(percent, 99), "receiving");
                }
                else if (type == 0x8A)
                {
                    int total = BitConverter.ToInt32(frame, 4);
                    if (total != file.Length)
                    {
                        Progress(d, s, 1, 0, "length mismatch");
                        return;
                    }
                    lock (d)
                    {
                        d.FirmwareName = name;
                        d.Firmware = file.ToArray();
                        Match version = Regex.Match(name, @"\d+(\.\d+)+");
                        d.FwVer = version.Success ? version.Value : Path.GetFileNameWithoutExtension(name);
                        Record(d, "upgrade " + name + " " + total + " bytes");
                    }
                    Progress(d, s, 0, 100, "upgrade finished");
                    Thread.Sleep(200);
                    return;
                }
            }
        }

        // ---- TCP 12100: settings reset ----

        private void Settings(Device d, TcpClient client)
        {
            NetworkStream s = client.GetStream();
            StreamReader reader = new StreamReader(s);
            string line = reader.ReadLine() ?? "";
            string code = "40000";
            if (Regex.IsMatch(line, "\"cmd\"\\s*:\\s*\"empty_set\""))
            {
                lock (d)
                {
                    d.Server = d.Defaults[5]; d.Port = d.Defaults[6]; d.Password = d.Defaults[7];
                    d.State.Clear();
                    Record(d, line);
                }
                code = "20000";
            }
            byte[] answer = Encoding.UTF8.GetBytes("{\"code\":" + code + "}\n");
            s.Write(answer, 0, answer.Length);
        }

        // ---- HTTP 45623: pictures and log files ----

        private void ServeFiles(Device d, HttpListener http)
        {
            while (true)
            {
                HttpListenerContext context = http.GetContext();
                string path = context.Request.Url.AbsolutePath;
                byte[] body = null;
                lock (d)
                {
                    if (path.StartsWith("/var/sd/capturePic/"))
                    {
                        body = d.Pictures.Where(x => x.Key == path.Substring(19)).Select(x => x.Value).FirstOrDefault();
                    }
                    else if (d.State.ContainsKey("http") && LogFiles(d).Contains(path))
                    {
                        body = Encoding.UTF8.GetBytes(string.Join("\r\n", d.Log) + "\r\n");
                    }
                }
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static string[] LogFiles(Device d)
        {
            if (d.Hardware.IndexOf("8516") > 0)
                return new[] { "/var/sd/last.log", "/var/sd/sofia.log", "/var/sd/crash.log", "/var/sd/crash_kernel.log" };
            if (d.Hardware.IndexOf("518") > 0)
                return new[] { "/data/last.log", "/data/logcat_d.log", "/data/crash.log", "/var/sd/crash_kernel.log" };
            return new string[0];
        }

        public static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.txt");
            StandIn standIn = new StandIn(file);
            standIn.Start();
            foreach (Device d in standIn.Devices)
            {
                Console.WriteLine("device " + d.Id + " (" + d.Hardware + ", fw " + d.FwVer + ") at " + d.Address);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
