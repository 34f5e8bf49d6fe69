/*
 * Covers the device-id page, which depends on a loaded key. A key file is saved encrypted and
 * loaded into key.hex, and that key is then used to ask the registration server for a new id,
 * write new ids to the checked devices and restore an old one. Each test starts by saving and
 * loading a key through SaveKey and LoadKey. The serial test also puts a one-shot listener on the
 * server's port to send a reply whose hash fails, then starts the server again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace qiyeManager.Tests
{
    /// <summary>The device-id page against the registration-server stand-in (the licence check stays: its handlers are called as its buttons would).</summary>
    [Collection("app")]
    public class RegistrationTests
    {
        private readonly App app;

        public RegistrationTests(App app)
        {
            this.app = app;
            // textNewSerial starts empty, so a value left by an earlier test cannot pass the
            // checks.
            app.SetText("textNewSerial", "");
        }

        /// <summary>
        /// The old file is deleted so the checks read the new write; the third Press argument is
        /// the save path a dialog would give.
        /// </summary>
        private string SaveKey(string user, string code)
        {
            string file = Path.Combine(app.Work, "keys", user + "-" + code + ".hex");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Delete(file);
            app.SetText("textKeyUser", user);
            app.SetText("textKeyCode", code);
            Assert.Equal(new[] { "生成成功" }, app.Press("bnSaveKeyFile_Click", null, file));
            return file;
        }

        private void LoadKey(string file)
        {
            Assert.Equal(new[] { "装载成功" }, app.Press("bnLoadKeyFile_Click", null, file));
        }

        [Fact]
        public void KeyFileIsSavedEncryptedAndLoadedAsKeyHex()
        {
            string file = SaveKey("factory01", "7f3a9c2e5b");
            string stored = File.ReadAllText(file);
            Assert.DoesNotContain("factory01", stored);
            // The stored text decrypts with the form's m_strKey into JSON holding user and code.
            Assert.Equal("{\"user\":\"factory01\",\"code\":\"7f3a9c2e5b\"}", FormMain.AesDecrypt(stored, (string)app.Field("m_strKey")));
            LoadKey(file);
            // Loading copies the file byte for byte into key.hex.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(app.Work, "key.hex")));
        }

        [Fact]
        public void GetSerialFillsAVerifiedNewIdOnly()
        {
            LoadKey(SaveKey("factory01", "7f3a9c2e5b"));
            app.SetText("textOldSerial", App.Dev1);
            app.Press("bnGetSerial_Click");
            Assert.NotEqual("", app.Text("textNewSerial"));

            // a wrong code is refused by the server: nothing is filled
            app.SetText("textNewSerial", "");
            // A key with the wrong code is loaded next, and the field was cleared first, so any id
            // seen afterwards would have come from this press.
            LoadKey(SaveKey("factory01", "wrongcode"));
            app.Press("bnGetSerial_Click");
            Assert.Equal("", app.Text("textNewSerial"));
            // The server's refusal is written to the log.
            Assert.Contains("hash check failed", app.Text("textBoxLog"));

            // a reply whose hash does not verify fills nothing
            LoadKey(SaveKey("factory01", "7f3a9c2e5b"));
            // The registration server is stopped so the forged listener can bind its prefix; the
            // finally block closes the listener and starts the server again even if an assertion
            // fails.
            app.Registration.Stop();
            HttpListener forged = new HttpListener();
            forged.Prefixes.Add("http://127.0.0.1:8760/register/");
            forged.Start();
            // The background thread answers a single request with a well-formed reply whose hash
            // does not match, so the form must log that hash and fill nothing.
            new Thread(() =>
            {
                HttpListenerContext context = forged.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("{\"code\":20000,\"message\":\"ok\",\"data\":{\"serial\":\"zdforged1\",\"time\":1700000000,\"hash\":\"0123456789abcdef0123456789abcdef\"}}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }) { IsBackground = true }.Start();
            try
            {
                app.Press("bnGetSerial_Click");
                Assert.Equal("", app.Text("textNewSerial"));
                Assert.Contains("requesthash:0123456789abcdef0123456789abcdef", app.Text("textBoxLog"));
            }
            finally
            {
                forged.Close();
                app.StartRegistration();
            }

            app.SetText("textOldSerial", "");
            // With no old serial the request is refused before any key is looked for.
            Assert.Equal(new[] { "设备序列号为空" }, app.Press("bnGetSerial_Click"));
            File.Delete(Path.Combine(app.Work, "key.hex"));
            app.SetText("textOldSerial", App.Dev1);
            // With key.hex gone, the message asks for a key file.
            Assert.StartsWith("请添加密匙文件", Assert.Single(app.Press("bnGetSerial_Click")));
        }

        [Fact]
        public void WriteIdsGivesChangeableDevicesANewIdAndRefusesTheOthers()
        {
            LoadKey(SaveKey("factory01", "7f3a9c2e5b"));
            app.Search();
            app.Check(App.Dev1, App.Dev2);
            app.Press("bnWrite2Device_Click");
            string newId = null;
            // dev1 takes a new id, and newId keeps the last value read.
            App.WaitFor(() => (newId = app.Device(App.Dev1).Id) != App.Dev1);
            App.WaitFor(() => app.Text("textUpdateDeviceIDList").Contains(newId + ":成功"));
            // dev2 is refused because it cannot change its id, and it keeps the old one.
            Assert.Contains(App.Dev2 + ":失败 该设备不支持修改ID,请升级固件", app.Text("textUpdateDeviceIDList"));
            Assert.Equal(App.Dev2, app.Device(App.Dev2).Id);
            App.WaitFor(() => app.Rows().Any(r => r[0] == newId));

            app.SetText("textOldSerial", newId);
            // Restoring from newId puts dev1's id back, and the search then lists it again for
            // later tests.
            app.Press("bnRecover_Click");
            Assert.Equal(new[] { "还原设备ID成功, id=" + App.Dev1 }, app.Expect(1));
            app.Search();
        }
    }
}
