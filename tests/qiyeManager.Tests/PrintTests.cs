/*
 * Exercises the print page. Refreshing lists the LabelPrinter queue, and importing copies a
 * template to model.xlp and saves its path in the INI. Printing writes the label, with dev1's id
 * in both its QR code and its text, to a file named after the printer.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace qiyeManager.Tests
{
    /// <summary>The print page with the printer SDK stand-in and a CUPS queue "LabelPrinter" (the licence check stays: its handlers are called as its buttons would).</summary>
    [Collection("app")]
    public class PrintTests
    {
        private readonly App app;
        private readonly string template;

        public PrintTests(App app)
        {
            this.app = app;
            // The template is read from the app's base folder.
            template = Path.Combine(app.Base, "DeviceLabel.xlp");
        }

        [Fact]
        public void RefreshListsTheInstalledPrinters()
        {
            // The combo is cleared first, so only the refresh can put the printer back.
            app.Ui(() => ((ComboBox)app.Field("combPrintDevice")).Items.Clear());
            app.Press("bnRefesh_Click");
            Assert.Contains("LabelPrinter", app.Ui(() => ((ComboBox)app.Field("combPrintDevice")).Items.Cast<string>().ToArray()));
        }

        [Fact]
        public void ImportedTemplateBecomesModelXlpAndIsSaved()
        {
            File.Delete(Path.Combine(app.Work, "model.xlp"));
            // The third argument gives the path that the handler would otherwise ask the user for.
            app.Press("bnImportPrintModel_Click", null, template);
            Assert.Equal(File.ReadAllBytes(template), File.ReadAllBytes(Path.Combine(app.Work, "model.xlp")));
            Assert.Equal(template, app.Text("textModelPath"));
            Assert.Equal(template, app.IniValue("标签打印", "打印模板"));
        }

        [Fact]
        public void PrintSendsTheLabelWithTheDeviceIdToThePrinter()
        {
            string output = Path.Combine(app.Work, "labels", "LabelPrinter.txt");
            File.Delete(output);
            app.SetText("textModelPath", template);
            app.SetText("textBoxDeviceID", App.Dev1);
            app.SetText("combPrintDevice", "LabelPrinter");
            Assert.Empty(app.Press("bnPrint_Click"));
            string[] label = File.ReadAllLines(output);
            Assert.Equal("LABEL width=400 height=240 gap=24 speed=4 darkness=10 number=1 copies=1", label[0]);
            // The QR and text ids end in their position on the label, 0 and 1, after a run of
            // digits.
            Assert.Matches("^QR x=20 y=20 size=6 ec=2 mask=8 id=QR\\d+0 data=" + App.Dev1 + "$", label[1]);
            Assert.Matches("^TEXT x=200 y=40 height=30 font=宋体 weight=400 id=TXT\\d+1 data=设备ID:" + App.Dev1 + "$", label[2]);

            app.SetText("combPrintDevice", "NoSuchPrinter");
            // An unknown printer fails to open and reports return code 1.
            Assert.Equal(new[] { "open device fail, ret = 1" }, app.Press("bnPrint_Click"));
            app.SetText("textModelPath", "");
            // With no template path the handler refuses before printing.
            Assert.Equal(new[] { "模板文件不存在,请导入" }, app.Press("bnPrint_Click"));
        }
    }
}
