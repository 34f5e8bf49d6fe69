using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using module_lib;
using RegistrationServer;
using Xunit;

namespace qiyeManager.Tests
{
    /// <summary>
    /// xUnit builds one App for all test classes marked with the "app" collection, and disposes it
    /// after the last of them.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<App> { }

    /// <summary>
    /// One qiyeManager window for the whole run (its FormClosing ends the process, and its title is
    /// the key FindWindow looks it up by), started as Program starts it, beside the device and
    /// registration-server stand-ins. Handlers are called on the window's thread as its buttons call
    /// them; message boxes and file dialogs are answered as a user would.
    /// </summary>
    public class App : IDisposable
    {
        /// <summary>
        /// These flags let GetField and GetMethod find FormMain's private and static members as
        /// well as public ones.
        /// </summary>
        public const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        public const string Dev1 = "zd8516a001", Dev2 = "zd518b002";
        /// <summary>
        /// The Guid makes the working folder unique, so files from an earlier run are not picked
        /// up.
        /// </summary>
        public readonly string Work = Path.Combine(Path.GetTempPath(), "qiyeManager.Tests." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The settings file sits at a fixed path beside the application, so it is shared between
        /// runs; the constructor deletes it first.
        /// </summary>
        public readonly string Ini = Application.StartupPath + "\\" + ".configrution";
        public readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
        public readonly Dictionary<string, string> AtStart = new Dictionary<string, string>();
        public readonly StandIn Devices;
        public Server Registration;
        public FormMain Form;

        public App()
        {
            Directory.CreateDirectory(Path.Combine(Work, "fw"));
            // Any relative path the window resolves during the run then points into Work.
            Environment.CurrentDirectory = Work;
            // Deleting first means only the values written below exist when the window starts.
            File.Delete(Ini);
            // The upgrade page's path setting below points at this file, so it has to exist before
            // the window reads it.
            File.WriteAllText(Path.Combine(Work, "fw", "Z8516A_1.0.9.bin"), "old firmware");
            // Each row holds a section, a key and a value. All 17 are written before FormMain is
            // constructed, so they are in place when it starts.
            string[,] settings =
            {
                { "主窗体", "Width", "1300" }, { "主窗体", "Height", "820" }, { "G_NET", "bGlobalBroadcastEnable", "false" },
                { "网络配置", "IP地址", "10.1.2.30" }, { "网络配置", "子网掩码", "255.255.255.0" }, { "网络配置", "默认网关", "10.1.2.1" },
                { "网络配置", "DNS", "10.1.2.2" }, { "连接WiFi", "WiFiName", "factory-ap" }, { "连接WiFi", "WiFiPswd", "ap-secret" },
                { "升级", "文件路径", Path.Combine(Work, "fw", "Z8516A_1.0.9.bin") }, { "升级", "MD5校验", "False" },
                { "个性设置", "屏幕亮度", "60" }, { "个性设置", "音量", "70" }, { "个性设置", "白光灯亮度", "30" },
                { "过滤", "设备IP忽略列表", "127.0.0.9;" }, { "过滤", "可见设备类型列表", "Z8516A<#>Z518B" }, { "tabMain", "page", "个性设置" },
            };
            for (int i = 0; i < settings.GetLength(0); i++)
            {
                IniFunc.setString(settings[i, 0], settings[i, 1], settings[i, 2], Ini);
            }
            Devices = new StandIn(Path.Combine(Base, "devices.txt"));
            Devices.Start();
            StartRegistration();

            // This event is set from Shown, which fires only once Application.Run is pumping
            // messages, so Invoke calls after the wait have a loop to run on.
            ManualResetEvent shown = new ManualResetEvent(false);
            // The thread is background so it does not keep the test host alive. It needs STA,
            // because WinForms dialogs and OLE features require a single-threaded apartment.
            Thread ui = new Thread(() =>
            {
                Form = new FormMain();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.WaitOne(60000), "qiyeManager did not start");
            WaitFor(() => Rows().Length == 2);
            // All reads run inside Ui because the controls belong to the window's thread.
            Ui(() =>
            {
                AtStart["title"] = Form.Text;
                AtStart["name"] = (string)Field("FORM_MAIN_NAME");
                AtStart["size"] = Form.Width + "x" + Form.Height;
                AtStart["page"] = ((TabControl)Field("tabMain")).SelectedTab.Text;
                AtStart["pages"] = string.Join(",", ((TabControl)Field("tabMain")).TabPages.Cast<TabPage>().Select(p => p.Name));
                AtStart["ips"] = string.Join(",", ((ComboBox)Field("comboBoxIP")).Items.Cast<object>());
                foreach (string box in new[] { "textBoxIP", "textBoxMask", "textBoxGateway", "textBoxDNS", "textBoxWifiName", "textBoxWifiPswd", "textFilePath",
                    "textLight", "textVolume", "textLedW", "textBoxIgnoreDeviceIpList", "textBoxDeviceTypeList" })
                {
                    AtStart[box] = ((Control)Field(box)).Text;
                }
            });
        }

        /// <summary>
        /// Unloading the test domain at the end of the run aborts the window's thread; an abort while it handles
        /// a message makes Mono exit the application, and FormClosing would end the test host before the
        /// last results are out.
        /// </summary>
        public void Dispose()
        {
            // Delegates compare equal by target and method, so this freshly built delegate removes
            // FormMain's own subscription of that handler. If nothing matches, removal does
            // nothing.
            Form.FormClosing -= (FormClosingEventHandler)Delegate.CreateDelegate(typeof(FormClosingEventHandler), Form, typeof(FormMain).GetMethod("FormMain_FormClosing", All));
        }

        /// <summary>
        /// The prefix is fixed, so calling this again only works once the previous Server has been
        /// stopped; HttpListener refuses a prefix that is already registered.
        /// </summary>
        public void StartRegistration()
        {
            Registration = new Server("http://127.0.0.1:8760/register/", Path.Combine(Base, "users.txt"));
            Registration.Start();
        }

        public object Field(string name)
        {
            // An unknown name makes GetField return null, which then throws
            // NullReferenceException.
            return typeof(FormMain).GetField(name, All).GetValue(Form);
        }

        public void Ui(Action action)
        {
            // Invoke blocks until the window's thread has run the action, and rethrows anything
            // the action throws.
            Form.Invoke(action);
        }

        public T Ui<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public string Text(string control)
        {
            return Ui(() => ((Control)Field(control)).Text);
        }

        public void SetText(string control, string text)
        {
            Ui(() => ((Control)Field(control)).Text = text);
        }

        public void SetChecked(string box, bool value)
        {
            Ui(() => ((CheckBox)Field(box)).Checked = value);
        }

        public string[][] Rows()
        {
            // Each row becomes the texts of its subitems; the first one is the item's own text,
            // the device id.
            return Ui(() => ((ListView)Field("deviceListview")).Items.Cast<ListViewItem>()
                .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        public ListViewItem Row(string id)
        {
            // The match is on the first column only; gives null when no row has that id.
            return Ui(() => ((ListView)Field("deviceListview")).Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == id));
        }

        public void Check(params string[] ids)
        {
            Ui(() =>
            {
                foreach (ListViewItem item in ((ListView)Field("deviceListview")).Items)
                {
                    // Rows not named are unchecked, so after the call exactly the given ids are
                    // checked.
                    item.Checked = ids.Contains(item.Text);
                }
            });
        }

        public void Search(int expected = 2)
        {
            Press("BnSearchDevice_Click");
            WaitFor(() => Rows().Length == expected);
            // The pause lets late replies arrive. A third row showing up within 300 ms fails the
            // second assert, even though the first wait already saw two rows.
            Thread.Sleep(300);
            Assert.Equal(expected, Rows().Length);
        }

        public Device Device(string id)
        {
            // Lookup is by OriginalId, so the device is still found after a "set device id"
            // command has changed its Id.
            return Devices.Devices.First(d => d.OriginalId == id);
        }

        public string IniValue(string section, string key)
        {
            return IniFunc.getString(section, key, null, Ini);
        }

        /// <summary>Calls a handler on the window's thread as its control would; returns the texts of the message boxes it showed.</summary>
        public List<string> Press(string handler, EventArgs e = null, params string[] files)
        {
            MethodInfo method = typeof(FormMain).GetMethod(handler, All);
            Exception error = null;
            // BeginInvoke rather than Invoke, because a handler that opens a modal message box
            // would otherwise block this thread, and nothing would be left to answer the box.
            IAsyncResult call = Form.BeginInvoke((Action)(() =>
            {
                try
                {
                    // The sender is null and the handler receives EventArgs.Empty when no
                    // arguments are given.
                    method.Invoke(Form, new object[] { null, e ?? EventArgs.Empty });
                }
                catch (TargetInvocationException ex)
                {
                    // Reflection wraps the handler's exception, so the inner one is kept and
                    // rethrown on the test thread below.
                    error = ex.InnerException;
                }
            }));
            List<string> messages = AnswerUntil(answered => call.IsCompleted, files);
            if (error != null)
            {
                throw new Exception(handler + " failed", error);
            }
            return messages;
        }

        /// <summary>Answers the message boxes that come on their own (after a device's reply) until there were count of them.</summary>
        public List<string> Expect(int count)
        {
            // Only the number of boxes counts; a file dialog showing up here fails the assert,
            // because no files are queued.
            return AnswerUntil(messages => messages.Count >= count, new string[0]);
        }

        /// <summary>Answers message boxes (OK) and file dialogs (with the given files, in order) until done.</summary>
        private List<string> AnswerUntil(Func<List<string>, bool> done, string[] files)
        {
            List<string> messages = new List<string>();
            Queue<string> choices = new Queue<string>(files);
            Stopwatch watch = Stopwatch.StartNew();
            // The loop polls every 50 ms and gives up after 30 s with TimeoutException.
            while (watch.ElapsedMilliseconds < 30000)
            {
                Form[] dialogs = Ui(() => Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible).ToArray());
                // done is checked only when no dialog is visible, so a box still open keeps the
                // loop going even after the handler's call has completed.
                if (dialogs.Length == 0 && done(messages))
                {
                    return messages;
                }
                foreach (Form dialog in dialogs)
                {
                    // Message boxes and file dialogs are told apart by private field names on the
                    // dialog's form class; a form with neither field is left alone.
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", All);
                    FieldInfo owner = dialog.GetType().GetField("owner", All);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(dialog));
                        // Setting DialogResult on a modal form closes it, as clicking OK would.
                        Ui(() => dialog.DialogResult = DialogResult.OK);
                    }
                    else if (owner != null && owner.GetValue(dialog) is FileDialog fileDialog)
                    {
                        Assert.True(choices.Count > 0, "a file dialog was not expected");
                        // Files are used in the order they were passed, one per file dialog.
                        string file = choices.Dequeue();
                        Ui(() =>
                        {
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(fileDialog)).Text = file;
                            ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(fileDialog)).PerformClick();
                        });
                    }
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("still waiting; messages so far: " + string.Join(" | ", messages));
        }

        /// <summary>
        /// The condition is re-checked every 50 ms. Once the limit (default 10 s) has passed,
        /// Assert fails the test.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "condition not met in time");
                Thread.Sleep(50);
            }
        }
    }
}
