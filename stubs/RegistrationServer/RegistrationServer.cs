// Stand-in for the maker's device-registration server that qiyeManager's device-id page asks for
// new device ids (zdDeviceTool.Routine.RegisterDevice). Not the real server: a small HTTP server on
// this machine with its own users file. It checks each request's hash against its own copy of the
// user's code, refuses an unknown user or a wrong hash, and otherwise issues a new device id,
// signing its reply with the user's code.
// usage: RegistrationServer.exe [url prefix] [users file]
//        (default: http://127.0.0.1:8760/register/ and users.txt beside the program)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace RegistrationServer
{
    public class Server
    {
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private readonly HttpListener listener = new HttpListener();
        private long next = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;

        public Server(string prefix, string usersFile)
        {
            foreach (string line in File.ReadAllLines(usersFile))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 2 && !f[0].StartsWith("#"))
                {
                    codes[f[0]] = f[1];
                }
            }
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        byte[] answer = Encoding.UTF8.GetBytes(Answer(Parse(body)));
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private static Dictionary<string, string> Parse(string form)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in form.Split('&'))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                if (kv.Length == 2)
                {
                    fields[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = Uri.UnescapeDataString(kv[1].Replace('+', ' '));
                }
            }
            return fields;
        }

        /// <summary>MD5 (lower-case hex) of the fields sorted by key and joined as http_build_query does.</summary>
        public static string Hash(Dictionary<string, string> fields)
        {
            string query = string.Join("&", fields.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.Default.GetBytes(query)).Select(b => b.ToString("x2")));
            }
        }

        private static string Field(Dictionary<string, string> fields, string key)
        {
            string value;
            return fields.TryGetValue(key, out value) ? value : "";
        }

        private string Answer(Dictionary<string, string> request)
        {
            string user = Field(request, "user"), serial = Field(request, "serial"), code;
            if (!codes.TryGetValue(user, out code))
            {
                return "{\"code\":40001,\"message\":\"unknown user\"}";
            }
            Dictionary<string, string> signed = new Dictionary<string, string>
            {
                { "type", Field(request, "type") }, { "serial", serial }, { "time", Field(request, "time") }, { "user", user }, { "code", code }
            };
            if (Hash(signed) != Field(request, "hash"))
            {
                return "{\"code\":40002,\"message\":\"hash check failed\"}";
            }
            string newSerial = "zd" + Convert.ToString(next++, 16);
            string time = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            string hash = Hash(new Dictionary<string, string>
            {
                { "code", code }, { "longserial", serial }, { "serial", newSerial }, { "time", time }, { "user", user }
            });
            Console.WriteLine(user + ": " + serial + " -> " + newSerial);
            return "{\"code\":20000,\"message\":\"ok\",\"data\":{\"serial\":\"" + newSerial + "\",\"time\":" + time + ",\"hash\":\"" + hash + "\"}}";
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8760/register/";
            string users = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt");
            new Server(prefix, users).Start();
            Console.WriteLine("registration server at " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
