namespace qiyeManager
{
    partial class FormMain
    {
        /// <summary>
        /// 设计器支持所需的方法 - 创建、布置并连接窗体的全部控件。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.buttonEXE = new System.Windows.Forms.Button();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.BnSearchDevice = new System.Windows.Forms.Button();
            this.checkBoxAll = new System.Windows.Forms.CheckBox();
            this.comboBoxIP = new System.Windows.Forms.ComboBox();
            this.label_IP = new System.Windows.Forms.Label();
            this.deviceListview = new System.Windows.Forms.ListView();
            this.buttonCleanLog = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.textBoxIgnoreDeviceIpList = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.textBoxDeviceTypeList = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.textBoxIgnoreLocalIpList = new System.Windows.Forms.TextBox();
            this.buttonFilterSave = new System.Windows.Forms.Button();
            this.tabPageXMDeviceList = new System.Windows.Forms.TabPage();
            this.tabPageBurn = new System.Windows.Forms.TabPage();
            this.tabPageUpgrade = new System.Windows.Forms.TabPage();
            this.tabPageDeviceID = new System.Windows.Forms.TabPage();
            this.tabPagePrint = new System.Windows.Forms.TabPage();
            this.tabPageLight = new System.Windows.Forms.TabPage();
            this.tabPageQiye = new System.Windows.Forms.TabPage();
            this.tabPageDeviceLog = new System.Windows.Forms.TabPage();
            this.tabPageCard = new System.Windows.Forms.TabPage();
            this.tabPageMac = new System.Windows.Forms.TabPage();
            this.tabPageDebug = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxServerAddr = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxPsw = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.textBoxServerPort = new System.Windows.Forms.TextBox();
            this.buttonSetServer = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxAuto = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxMask = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxGateway = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxDNS = new System.Windows.Forms.TextBox();
            this.buttonSetNet = new System.Windows.Forms.Button();
            this.label29 = new System.Windows.Forms.Label();
            this.textBoxWifiName = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.textBoxWifiPswd = new System.Windows.Forms.TextBox();
            this.buttonWifiSet = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.bnBurnScreen = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonReboot = new System.Windows.Forms.Button();
            this.bntestSensor0 = new System.Windows.Forms.Button();
            this.bnClearLog = new System.Windows.Forms.Button();
            this.bnTestScreen = new System.Windows.Forms.Button();
            this.buttonOpenAutoScreen = new System.Windows.Forms.Button();
            this.buttonScreenSaver = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.bnTestDoorOpen = new System.Windows.Forms.Button();
            this.bnTestCloseDoor = new System.Windows.Forms.Button();
            this.buttonAlarm = new System.Windows.Forms.Button();
            this.buttonAlarmON = new System.Windows.Forms.Button();
            this.buttonAlarmOFF = new System.Windows.Forms.Button();
            this.buttonLedW = new System.Windows.Forms.Button();
            this.buttonLedR = new System.Windows.Forms.Button();
            this.buttonLedG = new System.Windows.Forms.Button();
            this.buttonLedWRGB = new System.Windows.Forms.Button();
            this.label31 = new System.Windows.Forms.Label();
            this.textBoxBtLockMac = new System.Windows.Forms.TextBox();
            this.buttonBtMacBind = new System.Windows.Forms.Button();
            this.BTIN_LOCK_RESET = new System.Windows.Forms.Button();
            this.label32 = new System.Windows.Forms.Label();
            this.textBox_BodyRadar = new System.Windows.Forms.TextBox();
            this.btn_bodyradar = new System.Windows.Forms.Button();
            this.label33 = new System.Windows.Forms.Label();
            this.textBox_BodyRadar2 = new System.Windows.Forms.TextBox();
            this.btn_bodyradar2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxBurnLog = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.textFilePath = new System.Windows.Forms.TextBox();
            this.bnScan = new System.Windows.Forms.Button();
            this.checkBoxAutoNewest = new System.Windows.Forms.CheckBox();
            this.checkBoxMD5 = new System.Windows.Forms.CheckBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.label28FwName = new System.Windows.Forms.Label();
            this.labelFileModifyTime = new System.Windows.Forms.Label();
            this.labelMD5 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.textUplog = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textOldSerial = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textNewSerial = new System.Windows.Forms.TextBox();
            this.bnGetSerial = new System.Windows.Forms.Button();
            this.bnWrite2Device = new System.Windows.Forms.Button();
            this.bnRecover = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textKeyUser = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textKeyCode = new System.Windows.Forms.TextBox();
            this.bnSaveKeyFile = new System.Windows.Forms.Button();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.bnLoadKeyFile = new System.Windows.Forms.Button();
            this.textUpdateDeviceIDList = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.combPrintDevice = new System.Windows.Forms.ComboBox();
            this.bnRefesh = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.textModelPath = new System.Windows.Forms.TextBox();
            this.bnImportPrintModel = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.textBoxDeviceID = new System.Windows.Forms.TextBox();
            this.bnPrint = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.textLight = new System.Windows.Forms.TextBox();
            this.bnLightSet = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.textVolume = new System.Windows.Forms.TextBox();
            this.bnSetVolume = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Label();
            this.textLedW = new System.Windows.Forms.TextBox();
            this.bnLightLedW = new System.Windows.Forms.Button();
            this.label19 = new System.Windows.Forms.Label();
            this.txQRURL = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txSecreteNo = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.textBoxDeviceSerial = new System.Windows.Forms.TextBox();
            this.BnSet = new System.Windows.Forms.Button();
            this.bnClearSet = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.bnGetDeviceLog = new System.Windows.Forms.Button();
            this.txDeviceLog = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.txAddNo = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.txDelNo = new System.Windows.Forms.TextBox();
            this.bnSetCardID = new System.Windows.Forms.Button();
            this.bnGetCardID = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.textBoxMac = new System.Windows.Forms.TextBox();
            this.burnmac = new System.Windows.Forms.Button();
            this.buttonCaptureScreen = new System.Windows.Forms.Button();
            this.buttonGetPic = new System.Windows.Forms.Button();
            this.buttonGetLogs = new System.Windows.Forms.Button();
            this.columnDeviceID = new System.Windows.Forms.ColumnHeader();
            this.columnDescrip = new System.Windows.Forms.ColumnHeader();
            this.columnDeviceType = new System.Windows.Forms.ColumnHeader();
            this.columnIP = new System.Windows.Forms.ColumnHeader();
            this.columnMac = new System.Windows.Forms.ColumnHeader();
            this.columnServer = new System.Windows.Forms.ColumnHeader();
            this.columnPort = new System.Windows.Forms.ColumnHeader();
            this.columnPswd = new System.Windows.Forms.ColumnHeader();
            this.columnChangeID = new System.Windows.Forms.ColumnHeader();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPageXMDeviceList.SuspendLayout();
            this.tabPageBurn.SuspendLayout();
            this.tabPageUpgrade.SuspendLayout();
            this.tabPageDeviceID.SuspendLayout();
            this.tabPagePrint.SuspendLayout();
            this.tabPageLight.SuspendLayout();
            this.tabPageQiye.SuspendLayout();
            this.tabPageDeviceLog.SuspendLayout();
            this.tabPageCard.SuspendLayout();
            this.tabPageMac.SuspendLayout();
            this.tabPageDebug.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            //
            // tabControl1
            //
            this.tabControl1.TabPages.Add(this.tabPage1);
            this.tabControl1.TabPages.Add(this.tabPage2);
            this.tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Size = new System.Drawing.Size(660, 740);
            //
            // tabMain
            //
            this.tabMain.TabPages.Add(this.tabPageXMDeviceList);
            this.tabMain.TabPages.Add(this.tabPageBurn);
            this.tabMain.TabPages.Add(this.tabPageUpgrade);
            this.tabMain.TabPages.Add(this.tabPageDeviceID);
            this.tabMain.TabPages.Add(this.tabPagePrint);
            this.tabMain.TabPages.Add(this.tabPageLight);
            this.tabMain.TabPages.Add(this.tabPageQiye);
            this.tabMain.TabPages.Add(this.tabPageDeviceLog);
            this.tabMain.TabPages.Add(this.tabPageCard);
            this.tabMain.TabPages.Add(this.tabPageMac);
            this.tabMain.TabPages.Add(this.tabPageDebug);
            this.tabMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabMain.Location = new System.Drawing.Point(730, 12);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new System.Drawing.Size(540, 740);
            this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
            this.tabMain.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tabMain_MouseDoubleClick);
            //
            // buttonEXE
            //
            this.buttonEXE.Location = new System.Drawing.Point(676, 12);
            this.buttonEXE.Name = "buttonEXE";
            this.buttonEXE.Size = new System.Drawing.Size(50, 28);
            this.buttonEXE.Text = "新开";
            this.buttonEXE.UseVisualStyleBackColor = true;
            this.buttonEXE.Click += new System.EventHandler(this.buttonEXE_Click);
            //
            // tabPage1
            //
            this.tabPage1.Controls.Add(this.BnSearchDevice);
            this.tabPage1.Controls.Add(this.checkBoxAll);
            this.tabPage1.Controls.Add(this.comboBoxIP);
            this.tabPage1.Controls.Add(this.label_IP);
            this.tabPage1.Controls.Add(this.deviceListview);
            this.tabPage1.Controls.Add(this.buttonCleanLog);
            this.tabPage1.Controls.Add(this.buttonTest);
            this.tabPage1.Controls.Add(this.textBoxLog);
            this.tabPage1.Location = new System.Drawing.Point(4, 26);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(652, 710);
            this.tabPage1.Text = "设备列表";
            this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
            //
            // tabPage2
            //
            this.tabPage2.Controls.Add(this.label26);
            this.tabPage2.Controls.Add(this.textBoxIgnoreDeviceIpList);
            this.tabPage2.Controls.Add(this.label25);
            this.tabPage2.Controls.Add(this.textBoxDeviceTypeList);
            this.tabPage2.Controls.Add(this.label27);
            this.tabPage2.Controls.Add(this.textBoxIgnoreLocalIpList);
            this.tabPage2.Controls.Add(this.buttonFilterSave);
            this.tabPage2.Location = new System.Drawing.Point(4, 26);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(652, 710);
            this.tabPage2.Text = "过滤设置";
            //
            // BnSearchDevice
            //
            this.BnSearchDevice.Location = new System.Drawing.Point(6, 6);
            this.BnSearchDevice.Name = "BnSearchDevice";
            this.BnSearchDevice.Size = new System.Drawing.Size(100, 30);
            this.BnSearchDevice.Text = "搜索设备";
            this.BnSearchDevice.UseVisualStyleBackColor = true;
            this.BnSearchDevice.Click += new System.EventHandler(this.BnSearchDevice_Click);
            //
            // checkBoxAll
            //
            this.checkBoxAll.Location = new System.Drawing.Point(116, 11);
            this.checkBoxAll.Name = "checkBoxAll";
            this.checkBoxAll.Size = new System.Drawing.Size(60, 20);
            this.checkBoxAll.Text = "全选";
            this.checkBoxAll.UseVisualStyleBackColor = true;
            this.checkBoxAll.CheckedChanged += new System.EventHandler(this.checkBoxAll_CheckedChanged);
            //
            // comboBoxIP
            //
            this.comboBoxIP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIP.Location = new System.Drawing.Point(186, 10);
            this.comboBoxIP.Name = "comboBoxIP";
            this.comboBoxIP.Size = new System.Drawing.Size(150, 21);
            this.comboBoxIP.SelectedIndexChanged += new System.EventHandler(this.comboBoxIP_SelectedIndexChanged);
            //
            // label_IP
            //
            this.label_IP.ForeColor = System.Drawing.Color.Black;
            this.label_IP.Location = new System.Drawing.Point(346, 14);
            this.label_IP.Name = "label_IP";
            this.label_IP.Size = new System.Drawing.Size(150, 16);
            this.label_IP.Text = "本机IP";
            this.label_IP.AutoSize = true;
            this.label_IP.Click += new System.EventHandler(this.label_IP_Click);
            this.label_IP.DoubleClick += new System.EventHandler(this.label_IP_DoubleClick);
            //
            // deviceListview
            //
            this.deviceListview.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.columnDeviceID, this.columnDescrip, this.columnDeviceType, this.columnIP, this.columnMac, this.columnServer, this.columnPort, this.columnPswd, this.columnChangeID});
            this.deviceListview.CheckBoxes = true;
            this.deviceListview.FullRowSelect = true;
            this.deviceListview.GridLines = true;
            this.deviceListview.HideSelection = false;
            this.deviceListview.View = System.Windows.Forms.View.Details;
            this.deviceListview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.deviceListview.Location = new System.Drawing.Point(6, 42);
            this.deviceListview.Name = "deviceListview";
            this.deviceListview.Size = new System.Drawing.Size(640, 400);
            this.deviceListview.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.DeviceListview_ItemCheck);
            this.deviceListview.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.DeviceListview_ItemChecked);
            this.deviceListview.SelectedIndexChanged += new System.EventHandler(this.DeviceListview_SelectedIndexChanged);
            this.deviceListview.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.DeviceListView_ColumnClick);
            //
            // buttonCleanLog
            //
            this.buttonCleanLog.Location = new System.Drawing.Point(6, 448);
            this.buttonCleanLog.Name = "buttonCleanLog";
            this.buttonCleanLog.Size = new System.Drawing.Size(100, 28);
            this.buttonCleanLog.Text = "清空日志";
            this.buttonCleanLog.UseVisualStyleBackColor = true;
            this.buttonCleanLog.Click += new System.EventHandler(this.buttonCleanLog_Click);
            //
            // buttonTest
            //
            this.buttonTest.Location = new System.Drawing.Point(112, 448);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(100, 28);
            this.buttonTest.Text = "测试";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            //
            // textBoxLog
            //
            this.textBoxLog.Multiline = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxLog.Location = new System.Drawing.Point(6, 482);
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.Size = new System.Drawing.Size(640, 220);
            //
            // label26
            //
            this.label26.Location = new System.Drawing.Point(6, 10);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(300, 16);
            this.label26.Text = "忽略的设备IP列表 (每行一个, 以;结尾)";
            this.label26.AutoSize = true;
            this.label26.Click += new System.EventHandler(this.label26_Click);
            //
            // textBoxIgnoreDeviceIpList
            //
            this.textBoxIgnoreDeviceIpList.Multiline = true;
            this.textBoxIgnoreDeviceIpList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxIgnoreDeviceIpList.Location = new System.Drawing.Point(6, 30);
            this.textBoxIgnoreDeviceIpList.Name = "textBoxIgnoreDeviceIpList";
            this.textBoxIgnoreDeviceIpList.Size = new System.Drawing.Size(300, 150);
            this.textBoxIgnoreDeviceIpList.TextChanged += new System.EventHandler(this.textBoxIgnoreDeviceIpList_TextChanged);
            //
            // label25
            //
            this.label25.Location = new System.Drawing.Point(6, 190);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(300, 16);
            this.label25.Text = "可见的设备类型列表";
            this.label25.AutoSize = true;
            //
            // textBoxDeviceTypeList
            //
            this.textBoxDeviceTypeList.Multiline = true;
            this.textBoxDeviceTypeList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDeviceTypeList.Location = new System.Drawing.Point(6, 210);
            this.textBoxDeviceTypeList.Name = "textBoxDeviceTypeList";
            this.textBoxDeviceTypeList.Size = new System.Drawing.Size(300, 150);
            this.textBoxDeviceTypeList.TextChanged += new System.EventHandler(this.textBoxDeviceTypeList_TextChanged);
            //
            // label27
            //
            this.label27.Location = new System.Drawing.Point(6, 370);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(300, 16);
            this.label27.Text = "忽略的本机IP列表";
            this.label27.AutoSize = true;
            //
            // textBoxIgnoreLocalIpList
            //
            this.textBoxIgnoreLocalIpList.Multiline = true;
            this.textBoxIgnoreLocalIpList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxIgnoreLocalIpList.Location = new System.Drawing.Point(6, 390);
            this.textBoxIgnoreLocalIpList.Name = "textBoxIgnoreLocalIpList";
            this.textBoxIgnoreLocalIpList.Size = new System.Drawing.Size(300, 150);
            this.textBoxIgnoreLocalIpList.TextChanged += new System.EventHandler(this.textBoxIgnoreLocalIpList_TextChanged);
            //
            // buttonFilterSave
            //
            this.buttonFilterSave.Location = new System.Drawing.Point(6, 550);
            this.buttonFilterSave.Name = "buttonFilterSave";
            this.buttonFilterSave.Size = new System.Drawing.Size(100, 28);
            this.buttonFilterSave.Text = "保存";
            this.buttonFilterSave.UseVisualStyleBackColor = true;
            this.buttonFilterSave.Click += new System.EventHandler(this.buttonFilterSave_Click);
            //
            // tabPageXMDeviceList
            //
            this.tabPageXMDeviceList.Controls.Add(this.groupBox1);
            this.tabPageXMDeviceList.Controls.Add(this.groupBox2);
            this.tabPageXMDeviceList.Controls.Add(this.label29);
            this.tabPageXMDeviceList.Controls.Add(this.textBoxWifiName);
            this.tabPageXMDeviceList.Controls.Add(this.label30);
            this.tabPageXMDeviceList.Controls.Add(this.textBoxWifiPswd);
            this.tabPageXMDeviceList.Controls.Add(this.buttonWifiSet);
            this.tabPageXMDeviceList.Location = new System.Drawing.Point(4, 26);
            this.tabPageXMDeviceList.Name = "tabPageXMDeviceList";
            this.tabPageXMDeviceList.Size = new System.Drawing.Size(532, 710);
            this.tabPageXMDeviceList.Text = "设备配置";
            //
            // tabPageBurn
            //
            this.tabPageBurn.Controls.Add(this.groupBox3);
            this.tabPageBurn.Controls.Add(this.groupBox4);
            this.tabPageBurn.Controls.Add(this.label31);
            this.tabPageBurn.Controls.Add(this.textBoxBtLockMac);
            this.tabPageBurn.Controls.Add(this.buttonBtMacBind);
            this.tabPageBurn.Controls.Add(this.BTIN_LOCK_RESET);
            this.tabPageBurn.Controls.Add(this.label32);
            this.tabPageBurn.Controls.Add(this.textBox_BodyRadar);
            this.tabPageBurn.Controls.Add(this.btn_bodyradar);
            this.tabPageBurn.Controls.Add(this.label33);
            this.tabPageBurn.Controls.Add(this.textBox_BodyRadar2);
            this.tabPageBurn.Controls.Add(this.btn_bodyradar2);
            this.tabPageBurn.Controls.Add(this.label1);
            this.tabPageBurn.Controls.Add(this.textBoxBurnLog);
            this.tabPageBurn.Location = new System.Drawing.Point(4, 26);
            this.tabPageBurn.Name = "tabPageBurn";
            this.tabPageBurn.Size = new System.Drawing.Size(532, 710);
            this.tabPageBurn.Text = "老化测试";
            //
            // tabPageUpgrade
            //
            this.tabPageUpgrade.Controls.Add(this.label13);
            this.tabPageUpgrade.Controls.Add(this.textFilePath);
            this.tabPageUpgrade.Controls.Add(this.bnScan);
            this.tabPageUpgrade.Controls.Add(this.checkBoxAutoNewest);
            this.tabPageUpgrade.Controls.Add(this.checkBoxMD5);
            this.tabPageUpgrade.Controls.Add(this.buttonUpdate);
            this.tabPageUpgrade.Controls.Add(this.label28FwName);
            this.tabPageUpgrade.Controls.Add(this.labelFileModifyTime);
            this.tabPageUpgrade.Controls.Add(this.labelMD5);
            this.tabPageUpgrade.Controls.Add(this.label14);
            this.tabPageUpgrade.Controls.Add(this.textUplog);
            this.tabPageUpgrade.Location = new System.Drawing.Point(4, 26);
            this.tabPageUpgrade.Name = "tabPageUpgrade";
            this.tabPageUpgrade.Size = new System.Drawing.Size(532, 710);
            this.tabPageUpgrade.Text = "固件升级";
            this.tabPageUpgrade.Click += new System.EventHandler(this.tabPageUpgrade_Click);
            //
            // tabPageDeviceID
            //
            this.tabPageDeviceID.Controls.Add(this.label8);
            this.tabPageDeviceID.Controls.Add(this.textOldSerial);
            this.tabPageDeviceID.Controls.Add(this.label9);
            this.tabPageDeviceID.Controls.Add(this.textNewSerial);
            this.tabPageDeviceID.Controls.Add(this.bnGetSerial);
            this.tabPageDeviceID.Controls.Add(this.bnWrite2Device);
            this.tabPageDeviceID.Controls.Add(this.bnRecover);
            this.tabPageDeviceID.Controls.Add(this.groupBox5);
            this.tabPageDeviceID.Controls.Add(this.groupBox6);
            this.tabPageDeviceID.Controls.Add(this.textUpdateDeviceIDList);
            this.tabPageDeviceID.Location = new System.Drawing.Point(4, 26);
            this.tabPageDeviceID.Name = "tabPageDeviceID";
            this.tabPageDeviceID.Size = new System.Drawing.Size(532, 710);
            this.tabPageDeviceID.Text = "设备ID";
            //
            // tabPagePrint
            //
            this.tabPagePrint.Controls.Add(this.label10);
            this.tabPagePrint.Controls.Add(this.combPrintDevice);
            this.tabPagePrint.Controls.Add(this.bnRefesh);
            this.tabPagePrint.Controls.Add(this.label17);
            this.tabPagePrint.Controls.Add(this.textModelPath);
            this.tabPagePrint.Controls.Add(this.bnImportPrintModel);
            this.tabPagePrint.Controls.Add(this.label15);
            this.tabPagePrint.Controls.Add(this.textBoxDeviceID);
            this.tabPagePrint.Controls.Add(this.bnPrint);
            this.tabPagePrint.Location = new System.Drawing.Point(4, 26);
            this.tabPagePrint.Name = "tabPagePrint";
            this.tabPagePrint.Size = new System.Drawing.Size(532, 710);
            this.tabPagePrint.Text = "标签打印";
            //
            // tabPageLight
            //
            this.tabPageLight.Controls.Add(this.label16);
            this.tabPageLight.Controls.Add(this.textLight);
            this.tabPageLight.Controls.Add(this.bnLightSet);
            this.tabPageLight.Controls.Add(this.label18);
            this.tabPageLight.Controls.Add(this.textVolume);
            this.tabPageLight.Controls.Add(this.bnSetVolume);
            this.tabPageLight.Controls.Add(this.label24);
            this.tabPageLight.Controls.Add(this.textLedW);
            this.tabPageLight.Controls.Add(this.bnLightLedW);
            this.tabPageLight.Location = new System.Drawing.Point(4, 26);
            this.tabPageLight.Name = "tabPageLight";
            this.tabPageLight.Size = new System.Drawing.Size(532, 710);
            this.tabPageLight.Text = "个性设置";
            //
            // tabPageQiye
            //
            this.tabPageQiye.Controls.Add(this.label19);
            this.tabPageQiye.Controls.Add(this.txQRURL);
            this.tabPageQiye.Controls.Add(this.label20);
            this.tabPageQiye.Controls.Add(this.txSecreteNo);
            this.tabPageQiye.Controls.Add(this.label21);
            this.tabPageQiye.Controls.Add(this.textBoxDeviceSerial);
            this.tabPageQiye.Controls.Add(this.BnSet);
            this.tabPageQiye.Controls.Add(this.bnClearSet);
            this.tabPageQiye.Controls.Add(this.button1);
            this.tabPageQiye.Location = new System.Drawing.Point(4, 26);
            this.tabPageQiye.Name = "tabPageQiye";
            this.tabPageQiye.Size = new System.Drawing.Size(532, 710);
            this.tabPageQiye.Text = "企业微信";
            //
            // tabPageDeviceLog
            //
            this.tabPageDeviceLog.Controls.Add(this.bnGetDeviceLog);
            this.tabPageDeviceLog.Controls.Add(this.txDeviceLog);
            this.tabPageDeviceLog.Location = new System.Drawing.Point(4, 26);
            this.tabPageDeviceLog.Name = "tabPageDeviceLog";
            this.tabPageDeviceLog.Size = new System.Drawing.Size(532, 710);
            this.tabPageDeviceLog.Text = "设备日志";
            //
            // tabPageCard
            //
            this.tabPageCard.Controls.Add(this.label22);
            this.tabPageCard.Controls.Add(this.txAddNo);
            this.tabPageCard.Controls.Add(this.label23);
            this.tabPageCard.Controls.Add(this.txDelNo);
            this.tabPageCard.Controls.Add(this.bnSetCardID);
            this.tabPageCard.Controls.Add(this.bnGetCardID);
            this.tabPageCard.Controls.Add(this.button2);
            this.tabPageCard.Location = new System.Drawing.Point(4, 26);
            this.tabPageCard.Name = "tabPageCard";
            this.tabPageCard.Size = new System.Drawing.Size(532, 710);
            this.tabPageCard.Text = "IC卡";
            //
            // tabPageMac
            //
            this.tabPageMac.Controls.Add(this.textBoxMac);
            this.tabPageMac.Controls.Add(this.burnmac);
            this.tabPageMac.Location = new System.Drawing.Point(4, 26);
            this.tabPageMac.Name = "tabPageMac";
            this.tabPageMac.Size = new System.Drawing.Size(532, 710);
            this.tabPageMac.Text = "MAC烧录";
            //
            // tabPageDebug
            //
            this.tabPageDebug.Controls.Add(this.buttonCaptureScreen);
            this.tabPageDebug.Controls.Add(this.buttonGetPic);
            this.tabPageDebug.Controls.Add(this.buttonGetLogs);
            this.tabPageDebug.Location = new System.Drawing.Point(4, 26);
            this.tabPageDebug.Name = "tabPageDebug";
            this.tabPageDebug.Size = new System.Drawing.Size(532, 710);
            this.tabPageDebug.Text = "调试";
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.textBoxServerAddr);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textBoxPsw);
            this.groupBox1.Controls.Add(this.label28);
            this.groupBox1.Controls.Add(this.textBoxServerPort);
            this.groupBox1.Controls.Add(this.buttonSetServer);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(516, 150);
            this.groupBox1.Text = "服务器设置";
            //
            // label2
            //
            this.label2.Location = new System.Drawing.Point(10, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.Text = "服务器地址";
            this.label2.AutoSize = true;
            //
            // textBoxServerAddr
            //
            this.textBoxServerAddr.Location = new System.Drawing.Point(100, 22);
            this.textBoxServerAddr.Name = "textBoxServerAddr";
            this.textBoxServerAddr.Size = new System.Drawing.Size(250, 21);
            this.textBoxServerAddr.TextChanged += new System.EventHandler(this.textBoxServerAddr_TextChanged);
            //
            // label3
            //
            this.label3.Location = new System.Drawing.Point(10, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.Text = "密码";
            this.label3.AutoSize = true;
            //
            // textBoxPsw
            //
            this.textBoxPsw.Location = new System.Drawing.Point(100, 52);
            this.textBoxPsw.Name = "textBoxPsw";
            this.textBoxPsw.Size = new System.Drawing.Size(250, 21);
            //
            // label28
            //
            this.label28.Location = new System.Drawing.Point(10, 86);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(80, 16);
            this.label28.Text = "端口";
            this.label28.AutoSize = true;
            //
            // textBoxServerPort
            //
            this.textBoxServerPort.Location = new System.Drawing.Point(100, 82);
            this.textBoxServerPort.Name = "textBoxServerPort";
            this.textBoxServerPort.Size = new System.Drawing.Size(100, 21);
            this.textBoxServerPort.Text = "443";
            //
            // buttonSetServer
            //
            this.buttonSetServer.Location = new System.Drawing.Point(370, 110);
            this.buttonSetServer.Name = "buttonSetServer";
            this.buttonSetServer.Size = new System.Drawing.Size(120, 28);
            this.buttonSetServer.Text = "设置服务器";
            this.buttonSetServer.UseVisualStyleBackColor = true;
            this.buttonSetServer.Click += new System.EventHandler(this.buttonSetServer_Click);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.checkBoxAuto);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBoxIP);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.textBoxMask);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.textBoxGateway);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.textBoxDNS);
            this.groupBox2.Controls.Add(this.buttonSetNet);
            this.groupBox2.Location = new System.Drawing.Point(6, 162);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(516, 200);
            this.groupBox2.Text = "网络设置";
            //
            // checkBoxAuto
            //
            this.checkBoxAuto.Location = new System.Drawing.Point(10, 22);
            this.checkBoxAuto.Name = "checkBoxAuto";
            this.checkBoxAuto.Size = new System.Drawing.Size(200, 20);
            this.checkBoxAuto.Text = "自动获取(DHCP)";
            this.checkBoxAuto.UseVisualStyleBackColor = true;
            this.checkBoxAuto.CheckedChanged += new System.EventHandler(this.checkBoxAuto_CheckedChanged);
            //
            // label4
            //
            this.label4.Location = new System.Drawing.Point(10, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 16);
            this.label4.Text = "IP地址";
            this.label4.AutoSize = true;
            //
            // textBoxIP
            //
            this.textBoxIP.Location = new System.Drawing.Point(100, 48);
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new System.Drawing.Size(200, 21);
            //
            // label5
            //
            this.label5.Location = new System.Drawing.Point(10, 82);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.Text = "子网掩码";
            this.label5.AutoSize = true;
            //
            // textBoxMask
            //
            this.textBoxMask.Location = new System.Drawing.Point(100, 78);
            this.textBoxMask.Name = "textBoxMask";
            this.textBoxMask.Size = new System.Drawing.Size(200, 21);
            //
            // label6
            //
            this.label6.Location = new System.Drawing.Point(10, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.Text = "默认网关";
            this.label6.AutoSize = true;
            //
            // textBoxGateway
            //
            this.textBoxGateway.Location = new System.Drawing.Point(100, 108);
            this.textBoxGateway.Name = "textBoxGateway";
            this.textBoxGateway.Size = new System.Drawing.Size(200, 21);
            //
            // label7
            //
            this.label7.Location = new System.Drawing.Point(10, 142);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 16);
            this.label7.Text = "DNS";
            this.label7.AutoSize = true;
            //
            // textBoxDNS
            //
            this.textBoxDNS.Location = new System.Drawing.Point(100, 138);
            this.textBoxDNS.Name = "textBoxDNS";
            this.textBoxDNS.Size = new System.Drawing.Size(200, 21);
            //
            // buttonSetNet
            //
            this.buttonSetNet.Location = new System.Drawing.Point(370, 160);
            this.buttonSetNet.Name = "buttonSetNet";
            this.buttonSetNet.Size = new System.Drawing.Size(120, 28);
            this.buttonSetNet.Text = "设置网络";
            this.buttonSetNet.UseVisualStyleBackColor = true;
            this.buttonSetNet.Click += new System.EventHandler(this.buttonSetNet_Click);
            //
            // label29
            //
            this.label29.Location = new System.Drawing.Point(16, 382);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(80, 16);
            this.label29.Text = "WiFi名称";
            this.label29.AutoSize = true;
            //
            // textBoxWifiName
            //
            this.textBoxWifiName.Location = new System.Drawing.Point(106, 378);
            this.textBoxWifiName.Name = "textBoxWifiName";
            this.textBoxWifiName.Size = new System.Drawing.Size(200, 21);
            //
            // label30
            //
            this.label30.Location = new System.Drawing.Point(16, 412);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(80, 16);
            this.label30.Text = "WiFi密码";
            this.label30.AutoSize = true;
            //
            // textBoxWifiPswd
            //
            this.textBoxWifiPswd.Location = new System.Drawing.Point(106, 408);
            this.textBoxWifiPswd.Name = "textBoxWifiPswd";
            this.textBoxWifiPswd.Size = new System.Drawing.Size(200, 21);
            //
            // buttonWifiSet
            //
            this.buttonWifiSet.Location = new System.Drawing.Point(376, 406);
            this.buttonWifiSet.Name = "buttonWifiSet";
            this.buttonWifiSet.Size = new System.Drawing.Size(120, 28);
            this.buttonWifiSet.Text = "连接WiFi";
            this.buttonWifiSet.UseVisualStyleBackColor = true;
            this.buttonWifiSet.Click += new System.EventHandler(this.buttonWifiSet_Click);
            //
            // groupBox3
            //
            this.groupBox3.Controls.Add(this.bnBurnScreen);
            this.groupBox3.Controls.Add(this.buttonReset);
            this.groupBox3.Controls.Add(this.buttonReboot);
            this.groupBox3.Controls.Add(this.bntestSensor0);
            this.groupBox3.Controls.Add(this.bnClearLog);
            this.groupBox3.Controls.Add(this.bnTestScreen);
            this.groupBox3.Controls.Add(this.buttonOpenAutoScreen);
            this.groupBox3.Controls.Add(this.buttonScreenSaver);
            this.groupBox3.Location = new System.Drawing.Point(6, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(516, 120);
            this.groupBox3.Text = "老化";
            //
            // bnBurnScreen
            //
            this.bnBurnScreen.Location = new System.Drawing.Point(10, 22);
            this.bnBurnScreen.Name = "bnBurnScreen";
            this.bnBurnScreen.Size = new System.Drawing.Size(90, 28);
            this.bnBurnScreen.Text = "开始";
            this.bnBurnScreen.UseVisualStyleBackColor = true;
            this.bnBurnScreen.Click += new System.EventHandler(this.bnBurnScreen_Click);
            //
            // buttonReset
            //
            this.buttonReset.Location = new System.Drawing.Point(110, 22);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(90, 28);
            this.buttonReset.Text = "复位";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            //
            // buttonReboot
            //
            this.buttonReboot.Location = new System.Drawing.Point(210, 22);
            this.buttonReboot.Name = "buttonReboot";
            this.buttonReboot.Size = new System.Drawing.Size(90, 28);
            this.buttonReboot.Text = "重启";
            this.buttonReboot.UseVisualStyleBackColor = true;
            this.buttonReboot.Click += new System.EventHandler(this.buttonReboot_Click);
            //
            // bntestSensor0
            //
            this.bntestSensor0.Location = new System.Drawing.Point(310, 22);
            this.bntestSensor0.Name = "bntestSensor0";
            this.bntestSensor0.Size = new System.Drawing.Size(90, 28);
            this.bntestSensor0.Text = "切换摄像头";
            this.bntestSensor0.UseVisualStyleBackColor = true;
            this.bntestSensor0.Click += new System.EventHandler(this.bntestSensor0_Click);
            //
            // bnClearLog
            //
            this.bnClearLog.Location = new System.Drawing.Point(410, 22);
            this.bnClearLog.Name = "bnClearLog";
            this.bnClearLog.Size = new System.Drawing.Size(90, 28);
            this.bnClearLog.Text = "清除设备日志";
            this.bnClearLog.UseVisualStyleBackColor = true;
            this.bnClearLog.Click += new System.EventHandler(this.bnClearLog_Click);
            //
            // bnTestScreen
            //
            this.bnTestScreen.Location = new System.Drawing.Point(10, 56);
            this.bnTestScreen.Name = "bnTestScreen";
            this.bnTestScreen.Size = new System.Drawing.Size(90, 28);
            this.bnTestScreen.Text = "屏幕常亮";
            this.bnTestScreen.UseVisualStyleBackColor = true;
            this.bnTestScreen.Click += new System.EventHandler(this.bnTestScreen_Click);
            //
            // buttonOpenAutoScreen
            //
            this.buttonOpenAutoScreen.Location = new System.Drawing.Point(110, 56);
            this.buttonOpenAutoScreen.Name = "buttonOpenAutoScreen";
            this.buttonOpenAutoScreen.Size = new System.Drawing.Size(90, 28);
            this.buttonOpenAutoScreen.Text = "屏幕自动关闭";
            this.buttonOpenAutoScreen.UseVisualStyleBackColor = true;
            this.buttonOpenAutoScreen.Click += new System.EventHandler(this.buttonOpenAutoScreen_Click);
            //
            // buttonScreenSaver
            //
            this.buttonScreenSaver.Location = new System.Drawing.Point(210, 56);
            this.buttonScreenSaver.Name = "buttonScreenSaver";
            this.buttonScreenSaver.Size = new System.Drawing.Size(90, 28);
            this.buttonScreenSaver.Text = "屏保";
            this.buttonScreenSaver.UseVisualStyleBackColor = true;
            this.buttonScreenSaver.Click += new System.EventHandler(this.buttonScreenSaver_Click);
            //
            // groupBox4
            //
            this.groupBox4.Controls.Add(this.bnTestDoorOpen);
            this.groupBox4.Controls.Add(this.bnTestCloseDoor);
            this.groupBox4.Controls.Add(this.buttonAlarm);
            this.groupBox4.Controls.Add(this.buttonAlarmON);
            this.groupBox4.Controls.Add(this.buttonAlarmOFF);
            this.groupBox4.Controls.Add(this.buttonLedW);
            this.groupBox4.Controls.Add(this.buttonLedR);
            this.groupBox4.Controls.Add(this.buttonLedG);
            this.groupBox4.Controls.Add(this.buttonLedWRGB);
            this.groupBox4.Location = new System.Drawing.Point(6, 130);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(516, 130);
            this.groupBox4.Text = "测试";
            //
            // bnTestDoorOpen
            //
            this.bnTestDoorOpen.Location = new System.Drawing.Point(10, 22);
            this.bnTestDoorOpen.Name = "bnTestDoorOpen";
            this.bnTestDoorOpen.Size = new System.Drawing.Size(90, 28);
            this.bnTestDoorOpen.Text = "开门";
            this.bnTestDoorOpen.UseVisualStyleBackColor = true;
            this.bnTestDoorOpen.Click += new System.EventHandler(this.bnTestDoorOpen_Click);
            //
            // bnTestCloseDoor
            //
            this.bnTestCloseDoor.Location = new System.Drawing.Point(110, 22);
            this.bnTestCloseDoor.Name = "bnTestCloseDoor";
            this.bnTestCloseDoor.Size = new System.Drawing.Size(90, 28);
            this.bnTestCloseDoor.Text = "关门";
            this.bnTestCloseDoor.UseVisualStyleBackColor = true;
            this.bnTestCloseDoor.Click += new System.EventHandler(this.bnTestCloseDoor_Click);
            //
            // buttonAlarm
            //
            this.buttonAlarm.Location = new System.Drawing.Point(210, 22);
            this.buttonAlarm.Name = "buttonAlarm";
            this.buttonAlarm.Size = new System.Drawing.Size(90, 28);
            this.buttonAlarm.Text = "防拆报警(开)";
            this.buttonAlarm.UseVisualStyleBackColor = true;
            this.buttonAlarm.Click += new System.EventHandler(this.buttonAlarm_Click);
            //
            // buttonAlarmON
            //
            this.buttonAlarmON.Location = new System.Drawing.Point(310, 22);
            this.buttonAlarmON.Name = "buttonAlarmON";
            this.buttonAlarmON.Size = new System.Drawing.Size(90, 28);
            this.buttonAlarmON.Text = "报警开";
            this.buttonAlarmON.UseVisualStyleBackColor = true;
            this.buttonAlarmON.Click += new System.EventHandler(this.buttonAlarmON_Click);
            //
            // buttonAlarmOFF
            //
            this.buttonAlarmOFF.Location = new System.Drawing.Point(410, 22);
            this.buttonAlarmOFF.Name = "buttonAlarmOFF";
            this.buttonAlarmOFF.Size = new System.Drawing.Size(90, 28);
            this.buttonAlarmOFF.Text = "报警关";
            this.buttonAlarmOFF.UseVisualStyleBackColor = true;
            this.buttonAlarmOFF.Click += new System.EventHandler(this.buttonAlarmOFF_Click);
            //
            // buttonLedW
            //
            this.buttonLedW.BackColor = System.Drawing.Color.Silver;
            this.buttonLedW.Location = new System.Drawing.Point(10, 56);
            this.buttonLedW.Name = "buttonLedW";
            this.buttonLedW.Size = new System.Drawing.Size(90, 28);
            this.buttonLedW.Text = "白灯";
            this.buttonLedW.Click += new System.EventHandler(this.buttonLedW_Click);
            //
            // buttonLedR
            //
            this.buttonLedR.BackColor = System.Drawing.Color.MistyRose;
            this.buttonLedR.Location = new System.Drawing.Point(110, 56);
            this.buttonLedR.Name = "buttonLedR";
            this.buttonLedR.Size = new System.Drawing.Size(90, 28);
            this.buttonLedR.Text = "红灯";
            this.buttonLedR.Click += new System.EventHandler(this.buttonLedR_Click);
            //
            // buttonLedG
            //
            this.buttonLedG.BackColor = System.Drawing.Color.DarkSeaGreen;
            this.buttonLedG.Location = new System.Drawing.Point(210, 56);
            this.buttonLedG.Name = "buttonLedG";
            this.buttonLedG.Size = new System.Drawing.Size(90, 28);
            this.buttonLedG.Text = "绿灯";
            this.buttonLedG.Click += new System.EventHandler(this.buttonLedG_Click);
            //
            // buttonLedWRGB
            //
            this.buttonLedWRGB.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.buttonLedWRGB.Location = new System.Drawing.Point(310, 56);
            this.buttonLedWRGB.Name = "buttonLedWRGB";
            this.buttonLedWRGB.Size = new System.Drawing.Size(90, 28);
            this.buttonLedWRGB.Text = "全部灯";
            this.buttonLedWRGB.UseVisualStyleBackColor = true;
            this.buttonLedWRGB.Click += new System.EventHandler(this.buttonLedWRGB_Click);
            //
            // label31
            //
            this.label31.Location = new System.Drawing.Point(10, 272);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(90, 16);
            this.label31.Text = "蓝牙锁MAC";
            this.label31.AutoSize = true;
            //
            // textBoxBtLockMac
            //
            this.textBoxBtLockMac.Location = new System.Drawing.Point(106, 268);
            this.textBoxBtLockMac.Name = "textBoxBtLockMac";
            this.textBoxBtLockMac.Size = new System.Drawing.Size(200, 21);
            //
            // buttonBtMacBind
            //
            this.buttonBtMacBind.Location = new System.Drawing.Point(316, 266);
            this.buttonBtMacBind.Name = "buttonBtMacBind";
            this.buttonBtMacBind.Size = new System.Drawing.Size(90, 26);
            this.buttonBtMacBind.Text = "绑定";
            this.buttonBtMacBind.UseVisualStyleBackColor = true;
            this.buttonBtMacBind.Click += new System.EventHandler(this.buttonBtMacBind_Click);
            //
            // BTIN_LOCK_RESET
            //
            this.BTIN_LOCK_RESET.Location = new System.Drawing.Point(416, 266);
            this.BTIN_LOCK_RESET.Name = "BTIN_LOCK_RESET";
            this.BTIN_LOCK_RESET.Size = new System.Drawing.Size(90, 26);
            this.BTIN_LOCK_RESET.Text = "锁重置";
            this.BTIN_LOCK_RESET.UseVisualStyleBackColor = true;
            this.BTIN_LOCK_RESET.Click += new System.EventHandler(this.BTIN_LOCK_RESET_Click);
            //
            // label32
            //
            this.label32.Location = new System.Drawing.Point(10, 302);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(90, 16);
            this.label32.Text = "体感雷达1";
            this.label32.AutoSize = true;
            //
            // textBox_BodyRadar
            //
            this.textBox_BodyRadar.Location = new System.Drawing.Point(106, 298);
            this.textBox_BodyRadar.Name = "textBox_BodyRadar";
            this.textBox_BodyRadar.Size = new System.Drawing.Size(200, 21);
            //
            // btn_bodyradar
            //
            this.btn_bodyradar.Location = new System.Drawing.Point(316, 296);
            this.btn_bodyradar.Name = "btn_bodyradar";
            this.btn_bodyradar.Size = new System.Drawing.Size(90, 26);
            this.btn_bodyradar.Text = "设置";
            this.btn_bodyradar.UseVisualStyleBackColor = true;
            this.btn_bodyradar.Click += new System.EventHandler(this.btn_bodyradar_Click);
            //
            // label33
            //
            this.label33.Location = new System.Drawing.Point(10, 332);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(90, 16);
            this.label33.Text = "体感雷达2";
            this.label33.AutoSize = true;
            //
            // textBox_BodyRadar2
            //
            this.textBox_BodyRadar2.Location = new System.Drawing.Point(106, 328);
            this.textBox_BodyRadar2.Name = "textBox_BodyRadar2";
            this.textBox_BodyRadar2.Size = new System.Drawing.Size(200, 21);
            //
            // btn_bodyradar2
            //
            this.btn_bodyradar2.Location = new System.Drawing.Point(316, 326);
            this.btn_bodyradar2.Name = "btn_bodyradar2";
            this.btn_bodyradar2.Size = new System.Drawing.Size(90, 26);
            this.btn_bodyradar2.Text = "设置";
            this.btn_bodyradar2.UseVisualStyleBackColor = true;
            this.btn_bodyradar2.Click += new System.EventHandler(this.btn_bodyradar2_Click);
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(10, 362);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 16);
            this.label1.Text = "老化日志";
            this.label1.AutoSize = true;
            //
            // textBoxBurnLog
            //
            this.textBoxBurnLog.Multiline = true;
            this.textBoxBurnLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxBurnLog.Location = new System.Drawing.Point(6, 382);
            this.textBoxBurnLog.Name = "textBoxBurnLog";
            this.textBoxBurnLog.Size = new System.Drawing.Size(516, 320);
            //
            // label13
            //
            this.label13.Location = new System.Drawing.Point(10, 14);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(70, 16);
            this.label13.Text = "升级文件";
            this.label13.AutoSize = true;
            //
            // textFilePath
            //
            this.textFilePath.Location = new System.Drawing.Point(86, 10);
            this.textFilePath.Name = "textFilePath";
            this.textFilePath.Size = new System.Drawing.Size(330, 21);
            this.textFilePath.TextChanged += new System.EventHandler(this.textFilePath_TextChanged);
            //
            // bnScan
            //
            this.bnScan.Location = new System.Drawing.Point(426, 8);
            this.bnScan.Name = "bnScan";
            this.bnScan.Size = new System.Drawing.Size(90, 26);
            this.bnScan.Text = "浏览";
            this.bnScan.UseVisualStyleBackColor = true;
            this.bnScan.Click += new System.EventHandler(this.bnScan_Click);
            //
            // checkBoxAutoNewest
            //
            this.checkBoxAutoNewest.Location = new System.Drawing.Point(10, 42);
            this.checkBoxAutoNewest.Name = "checkBoxAutoNewest";
            this.checkBoxAutoNewest.Size = new System.Drawing.Size(150, 20);
            this.checkBoxAutoNewest.Text = "自动选择最新";
            this.checkBoxAutoNewest.UseVisualStyleBackColor = true;
            this.checkBoxAutoNewest.CheckedChanged += new System.EventHandler(this.checkBoxAutoNewest_CheckedChanged);
            //
            // checkBoxMD5
            //
            this.checkBoxMD5.Location = new System.Drawing.Point(170, 42);
            this.checkBoxMD5.Name = "checkBoxMD5";
            this.checkBoxMD5.Size = new System.Drawing.Size(100, 20);
            this.checkBoxMD5.Text = "MD5校验";
            this.checkBoxMD5.UseVisualStyleBackColor = true;
            this.checkBoxMD5.CheckedChanged += new System.EventHandler(this.checkBoxMD5_CheckedChanged);
            //
            // buttonUpdate
            //
            this.buttonUpdate.Location = new System.Drawing.Point(426, 40);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(90, 26);
            this.buttonUpdate.Text = "升级";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            //
            // label28FwName
            //
            this.label28FwName.Location = new System.Drawing.Point(10, 72);
            this.label28FwName.Name = "label28FwName";
            this.label28FwName.Size = new System.Drawing.Size(500, 16);
            this.label28FwName.Text = "";
            this.label28FwName.AutoSize = true;
            this.label28FwName.DoubleClick += new System.EventHandler(this.label28FwName_DoubleClick);
            //
            // labelFileModifyTime
            //
            this.labelFileModifyTime.Location = new System.Drawing.Point(10, 94);
            this.labelFileModifyTime.Name = "labelFileModifyTime";
            this.labelFileModifyTime.Size = new System.Drawing.Size(500, 16);
            this.labelFileModifyTime.Text = "";
            this.labelFileModifyTime.AutoSize = true;
            this.labelFileModifyTime.Click += new System.EventHandler(this.labelFileModifyTime_Click);
            //
            // labelMD5
            //
            this.labelMD5.Location = new System.Drawing.Point(10, 116);
            this.labelMD5.Name = "labelMD5";
            this.labelMD5.Size = new System.Drawing.Size(500, 16);
            this.labelMD5.Text = "";
            this.labelMD5.AutoSize = true;
            //
            // label14
            //
            this.label14.Location = new System.Drawing.Point(10, 140);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(100, 16);
            this.label14.Text = "升级日志";
            this.label14.AutoSize = true;
            //
            // textUplog
            //
            this.textUplog.Multiline = true;
            this.textUplog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textUplog.Location = new System.Drawing.Point(6, 160);
            this.textUplog.Name = "textUplog";
            this.textUplog.Size = new System.Drawing.Size(516, 540);
            //
            // label8
            //
            this.label8.Location = new System.Drawing.Point(10, 14);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 16);
            this.label8.Text = "设备序列号";
            this.label8.AutoSize = true;
            //
            // textOldSerial
            //
            this.textOldSerial.Location = new System.Drawing.Point(96, 10);
            this.textOldSerial.Name = "textOldSerial";
            this.textOldSerial.Size = new System.Drawing.Size(200, 21);
            //
            // label9
            //
            this.label9.Location = new System.Drawing.Point(10, 44);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 16);
            this.label9.Text = "新序列号";
            this.label9.AutoSize = true;
            //
            // textNewSerial
            //
            this.textNewSerial.Location = new System.Drawing.Point(96, 40);
            this.textNewSerial.Name = "textNewSerial";
            this.textNewSerial.Size = new System.Drawing.Size(200, 21);
            //
            // bnGetSerial
            //
            this.bnGetSerial.Location = new System.Drawing.Point(306, 8);
            this.bnGetSerial.Name = "bnGetSerial";
            this.bnGetSerial.Size = new System.Drawing.Size(100, 26);
            this.bnGetSerial.Text = "获取序列号";
            this.bnGetSerial.UseVisualStyleBackColor = true;
            this.bnGetSerial.Click += new System.EventHandler(this.bnGetSerial_Click);
            //
            // bnWrite2Device
            //
            this.bnWrite2Device.Location = new System.Drawing.Point(306, 38);
            this.bnWrite2Device.Name = "bnWrite2Device";
            this.bnWrite2Device.Size = new System.Drawing.Size(100, 26);
            this.bnWrite2Device.Text = "写入设备";
            this.bnWrite2Device.UseVisualStyleBackColor = true;
            this.bnWrite2Device.Click += new System.EventHandler(this.bnWrite2Device_Click);
            //
            // bnRecover
            //
            this.bnRecover.Location = new System.Drawing.Point(416, 8);
            this.bnRecover.Name = "bnRecover";
            this.bnRecover.Size = new System.Drawing.Size(100, 26);
            this.bnRecover.Text = "还原ID";
            this.bnRecover.UseVisualStyleBackColor = true;
            this.bnRecover.Click += new System.EventHandler(this.bnRecover_Click);
            //
            // groupBox5
            //
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.textKeyUser);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.textKeyCode);
            this.groupBox5.Controls.Add(this.bnSaveKeyFile);
            this.groupBox5.Location = new System.Drawing.Point(6, 76);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(516, 110);
            this.groupBox5.Text = "生成密匙文件";
            //
            // label11
            //
            this.label11.Location = new System.Drawing.Point(10, 26);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(60, 16);
            this.label11.Text = "用户";
            this.label11.AutoSize = true;
            //
            // textKeyUser
            //
            this.textKeyUser.Location = new System.Drawing.Point(76, 22);
            this.textKeyUser.Name = "textKeyUser";
            this.textKeyUser.Size = new System.Drawing.Size(200, 21);
            //
            // label12
            //
            this.label12.Location = new System.Drawing.Point(10, 56);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(60, 16);
            this.label12.Text = "授权码";
            this.label12.AutoSize = true;
            //
            // textKeyCode
            //
            this.textKeyCode.Location = new System.Drawing.Point(76, 52);
            this.textKeyCode.Name = "textKeyCode";
            this.textKeyCode.Size = new System.Drawing.Size(200, 21);
            //
            // bnSaveKeyFile
            //
            this.bnSaveKeyFile.Location = new System.Drawing.Point(296, 50);
            this.bnSaveKeyFile.Name = "bnSaveKeyFile";
            this.bnSaveKeyFile.Size = new System.Drawing.Size(110, 26);
            this.bnSaveKeyFile.Text = "生成密匙文件";
            this.bnSaveKeyFile.UseVisualStyleBackColor = true;
            this.bnSaveKeyFile.Click += new System.EventHandler(this.bnSaveKeyFile_Click);
            //
            // groupBox6
            //
            this.groupBox6.Controls.Add(this.bnLoadKeyFile);
            this.groupBox6.Location = new System.Drawing.Point(6, 192);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(516, 60);
            this.groupBox6.Text = "装载密匙文件";
            //
            // bnLoadKeyFile
            //
            this.bnLoadKeyFile.Location = new System.Drawing.Point(10, 22);
            this.bnLoadKeyFile.Name = "bnLoadKeyFile";
            this.bnLoadKeyFile.Size = new System.Drawing.Size(110, 26);
            this.bnLoadKeyFile.Text = "装载密匙文件";
            this.bnLoadKeyFile.UseVisualStyleBackColor = true;
            this.bnLoadKeyFile.Click += new System.EventHandler(this.bnLoadKeyFile_Click);
            //
            // textUpdateDeviceIDList
            //
            this.textUpdateDeviceIDList.Multiline = true;
            this.textUpdateDeviceIDList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textUpdateDeviceIDList.Location = new System.Drawing.Point(6, 260);
            this.textUpdateDeviceIDList.Name = "textUpdateDeviceIDList";
            this.textUpdateDeviceIDList.Size = new System.Drawing.Size(516, 440);
            //
            // label10
            //
            this.label10.Location = new System.Drawing.Point(10, 14);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(80, 16);
            this.label10.Text = "打印机";
            this.label10.AutoSize = true;
            //
            // combPrintDevice
            //
            this.combPrintDevice.Location = new System.Drawing.Point(96, 10);
            this.combPrintDevice.Name = "combPrintDevice";
            this.combPrintDevice.Size = new System.Drawing.Size(250, 21);
            //
            // bnRefesh
            //
            this.bnRefesh.Location = new System.Drawing.Point(356, 8);
            this.bnRefesh.Name = "bnRefesh";
            this.bnRefesh.Size = new System.Drawing.Size(90, 26);
            this.bnRefesh.Text = "刷新";
            this.bnRefesh.UseVisualStyleBackColor = true;
            this.bnRefesh.Click += new System.EventHandler(this.bnRefesh_Click);
            //
            // label17
            //
            this.label17.Location = new System.Drawing.Point(10, 44);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(80, 16);
            this.label17.Text = "打印模板";
            this.label17.AutoSize = true;
            //
            // textModelPath
            //
            this.textModelPath.Location = new System.Drawing.Point(96, 40);
            this.textModelPath.Name = "textModelPath";
            this.textModelPath.Size = new System.Drawing.Size(250, 21);
            //
            // bnImportPrintModel
            //
            this.bnImportPrintModel.Location = new System.Drawing.Point(356, 38);
            this.bnImportPrintModel.Name = "bnImportPrintModel";
            this.bnImportPrintModel.Size = new System.Drawing.Size(90, 26);
            this.bnImportPrintModel.Text = "导入模板";
            this.bnImportPrintModel.UseVisualStyleBackColor = true;
            this.bnImportPrintModel.Click += new System.EventHandler(this.bnImportPrintModel_Click);
            //
            // label15
            //
            this.label15.Location = new System.Drawing.Point(10, 74);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(80, 16);
            this.label15.Text = "设备ID";
            this.label15.AutoSize = true;
            //
            // textBoxDeviceID
            //
            this.textBoxDeviceID.Location = new System.Drawing.Point(96, 70);
            this.textBoxDeviceID.Name = "textBoxDeviceID";
            this.textBoxDeviceID.Size = new System.Drawing.Size(250, 21);
            //
            // bnPrint
            //
            this.bnPrint.Location = new System.Drawing.Point(356, 68);
            this.bnPrint.Name = "bnPrint";
            this.bnPrint.Size = new System.Drawing.Size(90, 26);
            this.bnPrint.Text = "打印";
            this.bnPrint.UseVisualStyleBackColor = true;
            this.bnPrint.Click += new System.EventHandler(this.bnPrint_Click);
            //
            // label16
            //
            this.label16.Location = new System.Drawing.Point(10, 14);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(90, 16);
            this.label16.Text = "屏幕亮度";
            this.label16.AutoSize = true;
            //
            // textLight
            //
            this.textLight.Location = new System.Drawing.Point(106, 10);
            this.textLight.Name = "textLight";
            this.textLight.Size = new System.Drawing.Size(100, 21);
            this.textLight.Text = "50";
            this.textLight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textLight_KeyDown);
            //
            // bnLightSet
            //
            this.bnLightSet.Location = new System.Drawing.Point(216, 8);
            this.bnLightSet.Name = "bnLightSet";
            this.bnLightSet.Size = new System.Drawing.Size(90, 26);
            this.bnLightSet.Text = "设置";
            this.bnLightSet.UseVisualStyleBackColor = true;
            this.bnLightSet.Click += new System.EventHandler(this.bnLightSet_Click);
            //
            // label18
            //
            this.label18.Location = new System.Drawing.Point(10, 44);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(90, 16);
            this.label18.Text = "音量";
            this.label18.AutoSize = true;
            //
            // textVolume
            //
            this.textVolume.Location = new System.Drawing.Point(106, 40);
            this.textVolume.Name = "textVolume";
            this.textVolume.Size = new System.Drawing.Size(100, 21);
            this.textVolume.Text = "50";
            this.textVolume.TextChanged += new System.EventHandler(this.textVolume_TextChanged);
            this.textVolume.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textVolume_KeyDown);
            //
            // bnSetVolume
            //
            this.bnSetVolume.Location = new System.Drawing.Point(216, 38);
            this.bnSetVolume.Name = "bnSetVolume";
            this.bnSetVolume.Size = new System.Drawing.Size(90, 26);
            this.bnSetVolume.Text = "设置";
            this.bnSetVolume.UseVisualStyleBackColor = true;
            this.bnSetVolume.Click += new System.EventHandler(this.bnSetVolume_Click);
            //
            // label24
            //
            this.label24.Location = new System.Drawing.Point(10, 74);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(90, 16);
            this.label24.Text = "白光灯亮度";
            this.label24.AutoSize = true;
            //
            // textLedW
            //
            this.textLedW.Location = new System.Drawing.Point(106, 70);
            this.textLedW.Name = "textLedW";
            this.textLedW.Size = new System.Drawing.Size(100, 21);
            this.textLedW.Text = "50";
            this.textLedW.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textLedW_KeyDown);
            //
            // bnLightLedW
            //
            this.bnLightLedW.Location = new System.Drawing.Point(216, 68);
            this.bnLightLedW.Name = "bnLightLedW";
            this.bnLightLedW.Size = new System.Drawing.Size(90, 26);
            this.bnLightLedW.Text = "设置";
            this.bnLightLedW.UseVisualStyleBackColor = true;
            this.bnLightLedW.Click += new System.EventHandler(this.bnLightLedW_Click);
            //
            // label19
            //
            this.label19.Location = new System.Drawing.Point(10, 14);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(90, 16);
            this.label19.Text = "二维码URL";
            this.label19.AutoSize = true;
            //
            // txQRURL
            //
            this.txQRURL.Location = new System.Drawing.Point(106, 10);
            this.txQRURL.Name = "txQRURL";
            this.txQRURL.Size = new System.Drawing.Size(300, 21);
            //
            // label20
            //
            this.label20.Location = new System.Drawing.Point(10, 44);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(90, 16);
            this.label20.Text = "Secrete";
            this.label20.AutoSize = true;
            //
            // txSecreteNo
            //
            this.txSecreteNo.Location = new System.Drawing.Point(106, 40);
            this.txSecreteNo.Name = "txSecreteNo";
            this.txSecreteNo.Size = new System.Drawing.Size(300, 21);
            //
            // label21
            //
            this.label21.Location = new System.Drawing.Point(10, 74);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(90, 16);
            this.label21.Text = "设备序列号";
            this.label21.AutoSize = true;
            //
            // textBoxDeviceSerial
            //
            this.textBoxDeviceSerial.Location = new System.Drawing.Point(106, 70);
            this.textBoxDeviceSerial.Name = "textBoxDeviceSerial";
            this.textBoxDeviceSerial.Size = new System.Drawing.Size(300, 21);
            //
            // BnSet
            //
            this.BnSet.Location = new System.Drawing.Point(106, 100);
            this.BnSet.Name = "BnSet";
            this.BnSet.Size = new System.Drawing.Size(90, 26);
            this.BnSet.Text = "设置";
            this.BnSet.UseVisualStyleBackColor = true;
            this.BnSet.Click += new System.EventHandler(this.BnSet_Click);
            //
            // bnClearSet
            //
            this.bnClearSet.Location = new System.Drawing.Point(206, 100);
            this.bnClearSet.Name = "bnClearSet";
            this.bnClearSet.Size = new System.Drawing.Size(90, 26);
            this.bnClearSet.Text = "清除设置";
            this.bnClearSet.UseVisualStyleBackColor = true;
            this.bnClearSet.Click += new System.EventHandler(this.bnClearSet_Click);
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(306, 100);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 26);
            this.button1.Text = "获取";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // bnGetDeviceLog
            //
            this.bnGetDeviceLog.Location = new System.Drawing.Point(6, 6);
            this.bnGetDeviceLog.Name = "bnGetDeviceLog";
            this.bnGetDeviceLog.Size = new System.Drawing.Size(100, 26);
            this.bnGetDeviceLog.Text = "获取日志";
            this.bnGetDeviceLog.UseVisualStyleBackColor = true;
            this.bnGetDeviceLog.Click += new System.EventHandler(this.bnGetDeviceLog_Click);
            //
            // txDeviceLog
            //
            this.txDeviceLog.Multiline = true;
            this.txDeviceLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txDeviceLog.Location = new System.Drawing.Point(6, 40);
            this.txDeviceLog.Name = "txDeviceLog";
            this.txDeviceLog.Size = new System.Drawing.Size(516, 660);
            //
            // label22
            //
            this.label22.Location = new System.Drawing.Point(10, 14);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(90, 16);
            this.label22.Text = "增加卡号";
            this.label22.AutoSize = true;
            this.label22.Click += new System.EventHandler(this.label22_Click);
            //
            // txAddNo
            //
            this.txAddNo.Location = new System.Drawing.Point(106, 10);
            this.txAddNo.Name = "txAddNo";
            this.txAddNo.Size = new System.Drawing.Size(200, 21);
            this.txAddNo.TextChanged += new System.EventHandler(this.txAddNo_TextChanged);
            //
            // label23
            //
            this.label23.Location = new System.Drawing.Point(10, 44);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(90, 16);
            this.label23.Text = "删除卡号";
            this.label23.AutoSize = true;
            //
            // txDelNo
            //
            this.txDelNo.Location = new System.Drawing.Point(106, 40);
            this.txDelNo.Name = "txDelNo";
            this.txDelNo.Size = new System.Drawing.Size(200, 21);
            //
            // bnSetCardID
            //
            this.bnSetCardID.Location = new System.Drawing.Point(316, 8);
            this.bnSetCardID.Name = "bnSetCardID";
            this.bnSetCardID.Size = new System.Drawing.Size(90, 26);
            this.bnSetCardID.Text = "设置";
            this.bnSetCardID.UseVisualStyleBackColor = true;
            this.bnSetCardID.Click += new System.EventHandler(this.bnSetCardID_Click);
            //
            // bnGetCardID
            //
            this.bnGetCardID.Location = new System.Drawing.Point(316, 38);
            this.bnGetCardID.Name = "bnGetCardID";
            this.bnGetCardID.Size = new System.Drawing.Size(90, 26);
            this.bnGetCardID.Text = "读取";
            this.bnGetCardID.UseVisualStyleBackColor = true;
            this.bnGetCardID.Click += new System.EventHandler(this.bnGetCardID_Click);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(416, 8);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 26);
            this.button2.Text = "清空";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            //
            // textBoxMac
            //
            this.textBoxMac.Location = new System.Drawing.Point(10, 10);
            this.textBoxMac.Name = "textBoxMac";
            this.textBoxMac.Size = new System.Drawing.Size(200, 21);
            this.textBoxMac.TextChanged += new System.EventHandler(this.textBoxMac_TextChanged);
            //
            // burnmac
            //
            this.burnmac.Location = new System.Drawing.Point(220, 8);
            this.burnmac.Name = "burnmac";
            this.burnmac.Size = new System.Drawing.Size(90, 26);
            this.burnmac.Text = "烧录MAC";
            this.burnmac.UseVisualStyleBackColor = true;
            this.burnmac.Click += new System.EventHandler(this.burnmac_Click);
            //
            // buttonCaptureScreen
            //
            this.buttonCaptureScreen.Location = new System.Drawing.Point(10, 10);
            this.buttonCaptureScreen.Name = "buttonCaptureScreen";
            this.buttonCaptureScreen.Size = new System.Drawing.Size(120, 28);
            this.buttonCaptureScreen.Text = "抓图";
            this.buttonCaptureScreen.UseVisualStyleBackColor = true;
            this.buttonCaptureScreen.Click += new System.EventHandler(this.buttonCaptureScreen_Click);
            //
            // buttonGetPic
            //
            this.buttonGetPic.Location = new System.Drawing.Point(10, 44);
            this.buttonGetPic.Name = "buttonGetPic";
            this.buttonGetPic.Size = new System.Drawing.Size(120, 28);
            this.buttonGetPic.Text = "下载图片";
            this.buttonGetPic.UseVisualStyleBackColor = true;
            this.buttonGetPic.Click += new System.EventHandler(this.buttonGetPic_Click);
            //
            // buttonGetLogs
            //
            this.buttonGetLogs.Location = new System.Drawing.Point(10, 78);
            this.buttonGetLogs.Name = "buttonGetLogs";
            this.buttonGetLogs.Size = new System.Drawing.Size(120, 28);
            this.buttonGetLogs.Text = "抓取日志";
            this.buttonGetLogs.UseVisualStyleBackColor = true;
            this.buttonGetLogs.Click += new System.EventHandler(this.buttonGetLogs_Click);
            //
            // columnDeviceID
            //
            this.columnDeviceID.Text = "设备ID";
            this.columnDeviceID.Width = 110;
            //
            // columnDescrip
            //
            this.columnDescrip.Text = "软件版本";
            this.columnDescrip.Width = 140;
            //
            // columnDeviceType
            //
            this.columnDeviceType.Text = "硬件类型";
            this.columnDeviceType.Width = 100;
            //
            // columnIP
            //
            this.columnIP.Text = "IP地址";
            this.columnIP.Width = 105;
            //
            // columnMac
            //
            this.columnMac.Text = "MAC";
            this.columnMac.Width = 120;
            //
            // columnServer
            //
            this.columnServer.Text = "服务器";
            this.columnServer.Width = 150;
            //
            // columnPort
            //
            this.columnPort.Text = "端口";
            this.columnPort.Width = 45;
            //
            // columnPswd
            //
            this.columnPswd.Text = "密码";
            this.columnPswd.Width = 80;
            //
            // columnChangeID
            //
            this.columnChangeID.Text = "可变ID";
            this.columnChangeID.Width = 60;
            //
            // toolTip1
            //
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            //
            // FormMain
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1284, 761);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.buttonEXE);
            this.Name = "FormMain";
            this.Text = "qiyeManager";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Resize += new System.EventHandler(this.FormMain_Resize);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPageDebug.ResumeLayout(false);
            this.tabPageDebug.PerformLayout();
            this.tabPageMac.ResumeLayout(false);
            this.tabPageMac.PerformLayout();
            this.tabPageCard.ResumeLayout(false);
            this.tabPageCard.PerformLayout();
            this.tabPageDeviceLog.ResumeLayout(false);
            this.tabPageDeviceLog.PerformLayout();
            this.tabPageQiye.ResumeLayout(false);
            this.tabPageQiye.PerformLayout();
            this.tabPageLight.ResumeLayout(false);
            this.tabPageLight.PerformLayout();
            this.tabPagePrint.ResumeLayout(false);
            this.tabPagePrint.PerformLayout();
            this.tabPageDeviceID.ResumeLayout(false);
            this.tabPageDeviceID.PerformLayout();
            this.tabPageUpgrade.ResumeLayout(false);
            this.tabPageUpgrade.PerformLayout();
            this.tabPageBurn.ResumeLayout(false);
            this.tabPageBurn.PerformLayout();
            this.tabPageXMDeviceList.ResumeLayout(false);
            this.tabPageXMDeviceList.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
