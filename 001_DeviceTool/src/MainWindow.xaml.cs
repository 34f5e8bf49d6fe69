/*
 * Lists the Plug and Play devices of the local machine or a remote Windows machine, shows the
 * properties of the selected device, and can enable or disable a device through the external endis
 * and psexec programs. Two dispatcher timers drive the window. They start WMI_Query on background
 * threads, which writes per-host header and detail files under %LOCALAPPDATA%\DeviceTool and fills
 * DevicesTxt. The 600 ms tick then copies the sorted header file over the current one whenever the
 * two differ, and hands the data to MainWindowVM. Worker threads and the UI talk only through the
 * gl_ flag fields, so the order of setting and clearing them matters: gl_RPCRequestIsRunning gates
 * new queries, and gl_ShowAllDevices and gl_StartQueryByUser are consumed on a later tick. Every
 * temp file name carries MyInstance and hostname, and UI text passes through gls, which returns
 * German keys unchanged or their English counterparts.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DeviceTool
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shown in the About dialog, both in its first text line and in the license label.
        /// </summary>
        private string Version = "1.1.0.20";
        /// <summary>
        /// Folder of the entry assembly, set first thing in the constructor.
        /// </summary>
        public static string _path = "";
        public static string _GroupName = "";
        /// <summary>
        /// True while a device-class filter word is active. In the simple view, SetView then shows
        /// the filter status label.
        /// </summary>
        public bool gl_FilteringIsOn;
        /// <summary>
        /// Current filter text. It comes from the second command-line argument and is then kept in
        /// step with TextBoxFilter on every selection change.
        /// </summary>
        public string gl_FilterWord = "";
        /// <summary>
        /// Filter text saved by ImageX_Click when the filter is cleared, so that clicking the
        /// filter label can offer it again.
        /// </summary>
        public string gl_FilterWord_old = "";
        /// <summary>
        /// Counts 2-second ticks while the target is remote. dispatcherTimer_Tick resets it and
        /// returns once it passes 1, so every second tick is skipped.
        /// </summary>
        private int dispatcherTimer_Tick_counter;
        /// <summary>
        /// While true, TreeViewGroups_OnItemSelected ignores selection changes.
        /// </summary>
        public bool gl_TreeViewDontFire;
        /// <summary>
        /// Number of 600 ms ticks so far. The value 1 marks the second tick, which starts the very
        /// first device query.
        /// </summary>
        public int Timer1SecondCounter;
        /// <summary>
        /// One flag per device category. CheckForDisabledDevices sets a flag when at least one
        /// device of that category has a non-zero error code in the header file, and resets every
        /// flag to false before each pass.
        /// </summary>
        public bool USBController_Expand;
        public bool Netzwerkadapter_Expand;
        public bool TragbareGeraete_Expand;
        public bool Laufwerke_Expand;
        public bool DVDCDROMLaufwerke_Expand;
        public bool Akkus_Expand;
        public bool AndereGeraete_Expand;
        public bool AnschluesseCOMLPT_Expand;
        public bool AudioVideoundGamecontroller_Expand;
        public bool BiometrischeGeraete_Expand;
        public bool BluetoothFunkgeraet_Expand;
        public bool Computer_Expand;
        public bool Eingabegeraete_Expand;
        public bool Grafikkarten_Expand;
        public bool IDEATAATAPIController_Expand;
        public bool IEEE1394BusHostcontroller_Expand;
        public bool MaeuseundandereZeigegeraete_Expand;
        public bool Monitore_Expand;
        public bool Prozessoren_Expand;
        public bool Sensoren_Expand;
        public bool Sicherheitsgeraete_Expand;
        public bool Speichertechnologietreiber_Expand;
        public bool Systemgeraete_Expand;
        public bool Bildverarbeitungsgeraete_Expand;
        public bool Diskettenlaufwerkcontroller_Expand;
        public bool Diskettenlaufwerke_Expand;
        public bool Tastaturen_Expand;
        public bool Druckwarteschlangen_Expand;
        public bool Drucker_Expand;
        public bool Softwaregeraete_Expand;
        public bool Speichercontroller_Expand;
        public bool WSDDruckprovider_Expand;
        public bool AudioEinAusgaenge_Expand;
        public bool Speichervolumes_Expand;
        public bool Smartcardreaders_Expand;
        public bool NichtPnPTreiber_Expand;
        public bool Smartcardfilter_Expand;
        public bool Firmware_Expand;
        public bool SDHostadapter_Expand;
        public bool IntelDynamicPlatform_Expand;
        public bool Kameras_Expand;
        public bool DAQCard_Expand;
        public bool USBGeraete_Expand;
        public bool USBConnectorManager_Expand;
        public bool Softwarekomponenten_Expand;
        public bool SystemmanagementGeraete_Expand;
        /// <summary>
        /// Raised whenever the device files have been re-read. The next 600 ms tick calls
        /// MainWindowVM.ShowAllDevices and clears it, unless a user query is still pending.
        /// </summary>
        public bool gl_ShowAllDevices;
        /// <summary>
        /// Toggled by the show-hidden menu item just before the view is rebuilt.
        /// </summary>
        public bool gl_ShowHiddenDevices;
        /// <summary>
        /// The Node last selected in the tree. The context-menu actions look up its device line
        /// through its MeinIndex.
        /// </summary>
        public Node gl_CurrentSelectedItem;
        /// <summary>
        /// Set by CheckIfLocal at the start of every query. It decides whether enable and disable
        /// go through psexec and whether the 2-second timer skips ticks.
        /// </summary>
        public bool gl_WeAreLocal;
        /// <summary>
        /// Raised before a query thread is started and cleared when WMI_Query ends. Every path that
        /// starts a query checks it first, and the file comparison in the 600 ms tick waits until
        /// it is false.
        /// </summary>
        public bool gl_RPCRequestIsRunning;
        /// <summary>
        /// Set when a query fails with an error other than an abort. It stops background queries
        /// and greys out the tree until StartQueryByUser clears it.
        /// </summary>
        public bool gl_RPCNotAvailable;
        /// <summary>
        /// Request from StartQueryByUser. The 600 ms tick starts the query thread once no other
        /// query is running, then clears it.
        /// </summary>
        public bool gl_StartQueryByUser;
        /// <summary>
        /// True from StartQueryByUser until WMI_Query finishes. Meanwhile the 2-second tick starts
        /// no query of its own and the device view is not shown.
        /// </summary>
        public bool gl_ManualQueryIsRunning;
        /// <summary>
        /// Duration in seconds of the last completed query. It is written by the worker thread and
        /// shown, rounded to three places, by the 600 ms tick.
        /// </summary>
        public double gl_MeasuredTime_double;
        public string gl_MeasuredTime = "";
        /// <summary>
        /// "x86" or "x64", taken from the name of the Computer-class device during a query. It
        /// chooses between endis32.exe and endis64.exe.
        /// </summary>
        public string gl_Architecture = "";
        /// <summary>
        /// Number of entries of DevicesTxt filled by the last completed query. GetCompleteLine
        /// searches only this many.
        /// </summary>
        public int gl_DevicesTxtCounter;
        /// <summary>
        /// One line per device from the last query: twelve WMI fields joined by "||", plus "||" and
        /// the device number when the device was numbered. The capacity is fixed at 10000 entries.
        /// </summary>
        public string[] DevicesTxt = new string[10000];
        /// <summary>
        /// Shown as the number of device classes when the root node is selected.
        /// </summary>
        public int gl_DevicesClassesCounter;
        public bool gl_ChangeBorderDown;
        /// <summary>
        /// When true, SaveIni stores the chosen language instead of "default".
        /// </summary>
        public bool gl_SaveDefaultLanguage;
        /// <summary>
        /// The advanced view shows the computer box, the start button and the filter. It is set
        /// from the INI, the command line or the menu.
        /// </summary>
        public bool gl_AvancedView;
        /// <summary>
        /// "german", "english" or "default" as read from the INI. "default" is resolved from the OS
        /// install language at startup, and gls translates only when the value is not "german".
        /// </summary>
        public string DeviceTool_Language = "";
        private string DeviceTool_Language_Old = "";
        public bool gl_ChangeLanguageNow;
        /// <summary>
        /// Five-digit random number (10000–99999) embedded in every temp file name.
        /// StartQueryByUser draws a new one for each user-started scan.
        /// </summary>
        public string MyInstance = "";
        /// <summary>
        /// Screen X coordinate where a splitter drag started.
        /// </summary>
        public double OldX;
        /// <summary>
        /// Target machine of all queries. The constructor seeds it with COMPUTERNAME or the first
        /// argument, and StartQueryByUser replaces it with the text of the combo box.
        /// </summary>
        public string hostname = "";
        /// <summary>
        /// This machine's own name, used by CheckIfLocal and by the local choice in the connect
        /// dialog.
        /// </summary>
        public string own_hostname = "";
        /// <summary>
        /// Device instance path waiting to be enabled by the next 600 ms tick.
        /// </summary>
        public string gl_DeviceTo_Activate = "";
        /// <summary>
        /// Folder of the running executable. endis, psexec and vendors.txt are all looked up here.
        /// </summary>
        public string owndir = "";
        /// <summary>
        /// %LOCALAPPDATA%\DeviceTool, which holds the INI and every per-query temp file.
        /// </summary>
        public string localappdata = "";
        /// <summary>
        /// Star width of the left grid column. The right column always gets the window width minus
        /// this value.
        /// </summary>
        public double xBorder;
        public double MouseCurrentXPosition;
        public double ThisWidth;
        public string domain = "";
        /// <summary>
        /// Worker threads. StartQueryByUser aborts whichever of the four is still running, so a new
        /// scan never overlaps an old one.
        /// </summary>
        public Thread Thread5SecTimer;
        public Thread ThreadGetDriverVersion;
        public Thread ThreadGetOsVersion;
        public Thread ThreadQueryByUser;
        /// <summary>
        /// Set by the enable menu item. The 600 ms tick performs the activation and resets it.
        /// </summary>
        public bool gl_ActivateDevice_Now;
        /// <summary>
        /// Result of IsAdministrator, refreshed by SetAdminLabel. While false, the enable and
        /// disable menu items stay disabled.
        /// </summary>
        public bool gl_IsAdministrator;
        /// <summary>
        /// Lines of vendors.txt. After ReadVendors, the entries from the "---PCI" marker onward are
        /// blanked here and moved to PciVendors.
        /// </summary>
        public string[] UsbVendors = new string[50000];
        public string[] PciVendors = new string[25000];
        /// <summary>
        /// Makes the 600 ms tick load vendors.txt only once.
        /// </summary>
        public bool gl_VendorsAlreadyRead;
        /// <summary>
        /// Index of the "---PCI" marker line, which equals the number of leading UsbVendors entries
        /// that hold USB data.
        /// </summary>
        public int usbvendorscounter;
        /// <summary>
        /// Number of lines copied into PciVendors, marker line included.
        /// </summary>
        public int pcivendorscounter;
        /// <summary>
        /// Requests a one-off driver-version thread (and, on the next line, an OS-version thread)
        /// on the next 2-second tick. StartQueryByUser raises both again.
        /// </summary>
        public bool gl_GetDriverVersionNow = true;
        public bool gl_GetOsVersionNow = true;
        /// <summary>
        /// Caption plus build label written by GetOsVersion and shown in TextBoxOs.
        /// </summary>
        public string gl_OperatingSystem = "";
        /// <summary>
        /// Countdown in 600 ms ticks. TextBoxInfo is hidden when it reaches 0.
        /// </summary>
        public int gl_TextBoxInfoVisible;
        /// <summary>
        /// Instance path of the device last shown in the property list, used by the
        /// copy-instance-path button.
        /// </summary>
        public string gl_geraeteinstanzpfad = "";

        /// <summary>
        /// Tree items highlighted by ChangeSelectedState, each mapped to the value _group had at
        /// the time.
        /// </summary>
        Dictionary<TreeViewItem, string> _treeViewSelectedItems = new Dictionary<TreeViewItem, string>();
        private TreeViewItem _treeViewItemParent;
        /// <summary>
        /// Node last selected or right-clicked in the tree.
        /// </summary>
        public Node _treeViewSelectedItem;
        private TreeViewItem _selectedItem;
        /// <summary>
        /// Sort state of the property list: the header clicked last and its direction.
        /// </summary>
        private ListSortDirection _sortDirection;
        private GridViewColumnHeader _sortColumn;
        public static List<DeviceValues> _ListViewComputersItems;
        /// <summary>
        /// Position of the last right-click, relative to XmlMainGrid.
        /// </summary>
        private Point _pt;
        /// <summary>
        /// Inline edit box shown by EditTreeViewItem. It is hidden again when another one is shown
        /// or on the next right-click.
        /// </summary>
        private TextBox _TextBoxPrevious;
        /// <summary>
        /// Drag payload built from the selected list rows. Only the keys carry data; every value is
        /// null.
        /// </summary>
        private Dictionary<DeviceValues, string> _computers;
        private string _group = "";
        private string currLine = "";      // Tracks current line in the tree
        private List<string> _nodeLines = new List<string>();       // List of all nodes from the tree

        /// <summary>
        /// Order matters here. The XAML controls exist only after InitializeComponent, and
        /// localappdata must be set before ReadIni and the temp-file cleanup. The command-line
        /// filter and view arguments are applied after ReadIni so that they override the saved
        /// settings, and the timers start last, once every collection they use exists.
        /// </summary>
        public MainWindow()
        {
            // Folder of the entry assembly.
            _path = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);

            ReadGroupsFile();
            DataContext = new MainWindowVM();
            InitializeComponent();

            gl_AvancedView = true;

            TextBoxInfo.Visibility = Visibility.Hidden;

            // Per-user data folder, created when missing so that the INI and the temp files can be
            // written.
            localappdata = Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\DeviceTool";
            if (!Directory.Exists(localappdata))
            {
                Directory.CreateDirectory(localappdata);
            }

            LabelFilter.Visibility = Visibility.Visible;
            ImageX.Visibility = Visibility.Hidden;

            // Fills the computer drop-down from the saved history file.
            Read_ComboBoxHistory();

            // The OS and timing labels stay hidden until the first device view is shown.
            HideLabels();


            // Commandline-Parameter einlesen
            String[] args = App.mArgs;
            // Padding to three entries lets the code read args[0..2] without range checks; missing
            // entries arrive as null and are turned into empty strings below. args[0] is the
            // target computer, args[1] a filter word, and args[2] "normalview" or "advancedview".
            Array.Resize(ref args, 3);



            if (args[0] == null)
            {
                args[0] = "";
            }

            if (args[1] == null)
            {
                args[1] = "";
            }

            if (args[2] == null)
            {
                args[2] = "";
            }


            // Default geometry. As star widths, 500 and 800−500=300 give the left column 5/8 of
            // the grid; ReadIni may replace all of it.
            this.Width = 800;
            xBorder = 500;
            ThisWidth = this.Width;
            ColumnDefinitionLinks.Width = new GridLength(xBorder, GridUnitType.Star);
            ColumnDefinitionRechts.Width = new GridLength(ThisWidth - xBorder, GridUnitType.Star);

            ReadIni("DeviceTool.ini");


            // A filter word on the command line switches filtering on and paints the filter box
            // exactly as if the user had typed it.
            if (args[1] != "")
            {
                gl_FilterWord = args[1];
                gl_FilteringIsOn = true;
                TextBoxFilter.Text = gl_FilterWord;
                ImageX.Visibility = Visibility.Visible;
                LabelFilter.Visibility = Visibility.Hidden;
                var bc = new BrushConverter();
                RectangleFilter.Fill = (Brush)bc.ConvertFrom("#FFB2EBFC");
                TextBoxFilter.Background = (Brush)bc.ConvertFrom("#FFB2EBFC");
            }


            if (args[2] != "")
            {
                // Case-insensitive. Any other value keeps the view read from the INI.
                if (args[2].ToLower() == "normalview")
                {
                    gl_AvancedView = false;
                }
                if (args[2].ToLower() == "advancedview")
                {
                    gl_AvancedView = true;
                }
            }

            // Used only for the domain-name checks below and in the About dialog.
            domain = Environment.UserDomainName;

            // Applies the view mode that the INI and the command line left in gl_AvancedView.
            SetView();

            // "default" is what the INI holds when no language was saved. It is replaced by the OS
            // install language before any text is set.
            if (DeviceTool_Language == "default")
            {
                GetOsDefaultLanguage();
            }

            // Sets every text in the chosen language, and through SetAdminLabel also determines
            // the administrator status.
            SwitchToLanguage();


            // The random instance number keeps this window's temp files apart from those of other
            // running windows.
            MyInstance = RandomNumber(10000, 100000).ToString();

            LabelSwitchingLanguage.Visibility = Visibility.Hidden;

            // wir ermitteln das Verzeichnis vom eigenen laufenden Programm.
            string filenameExe = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Strips the file name to get the executable's folder. Without a backslash owndir
            // stays empty.
            int id = filenameExe.LastIndexOf("\\");
            if (id > -1)
            {
                owndir = filenameExe.Substring(0, id);
            }


            // Leftover temp files of all instances are deleted only when no other process with
            // this name is running, so the files of a second open window survive. The three
            // deletes run through cmd without waiting.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length == 1)
            {
                StartProcess("cmd.exe", "/c del \"" + localappdata + "\\devices*.dat\"", false);
                StartProcess("cmd.exe", "/c del \"" + localappdata + "\\devices*.txt\"", false);
                StartProcess("cmd.exe", "/c del \"" + localappdata + "\\devicedrivers*.txt\"", false);
            }

            hostname = Environment.GetEnvironmentVariable("COMPUTERNAME");
            own_hostname = hostname;

            try
            {
                // A target given on the command line replaces the local name, while own_hostname
                // keeps the local one for CheckIfLocal.
                if (args[0] != null && args[0] != "")
                {
                    hostname = args[0];
                }
            }
            catch (Exception)
            {
            }


            // The combo box is where every later StartQueryByUser reads the host name from.
            ComboBoxComputer.Text = hostname;

            // The collections are created before the timers start, so no tick handler meets a null
            // collection.
            _ComputerGroupCollection = new ObservableCollection<Computergroup>();
            _MyDevices = new List<DeviceValues>();
            _OutputCollection = new ObservableCollection<DeviceValues>();
            _TasksOpen = new ObservableCollection<Tasks>();
            _TasksHandled = new ObservableCollection<Tasks>();
            ReadFiles();
            WatchingFiles();
            ReadJobsFiles();

            TreeViewGroups.Focusable = true;

            // For one particular user domain the more-tools menu item is disabled.
            if (domain.ToLower() == "zenriro")
            {
                MenuItemMoreTools.IsEnabled = false;
            }

            // The copy-instance-path button is shown only when one of the two Program Files
            // folders contains the folder named in this check.
            if (Directory.Exists("c:\\program files (x86)\\usbsecure") || Directory.Exists("c:\\program files\\usbsecure"))
            {
                ButtonGeraeteInstanzPfad.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonGeraeteInstanzPfad.Visibility = Visibility.Hidden;
            }

            ButtonRestartUSBSecure.Visibility = Visibility.Hidden;



            // Every 2 seconds: background device queries plus the one-off driver and OS version
            // threads.
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();

            // Fires every 600 ms on the UI thread. It runs the first query, user-requested
            // queries, the enable requests, the file comparison and all UI updates from the worker
            // threads.
            System.Windows.Threading.DispatcherTimer dispatcherTimer1Second = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer1Second.Tick += new EventHandler(dispatcherTimer1Second_Tick);
            dispatcherTimer1Second.Interval = new TimeSpan(0, 0, 0, 0, 600);
            dispatcherTimer1Second.Start();


            // F5 starts a user query, the same as the refresh menu item.
            RoutedCommand ShortcutF5Refresh = new RoutedCommand();
            ShortcutF5Refresh.InputGestures.Add(new KeyGesture(Key.F5, ModifierKeys.None));
            CommandBindings.Add(new CommandBinding(ShortcutF5Refresh, Shortcut_ClickF5));
        }

        private bool CtrlPressed
        {
            //true if either ctrl key is pressed
            get { return Keyboard.IsKeyDown(Key.LeftCtrl); }
        }

        /// <summary>
        /// Removes the highlight that ChangeSelectedState applied and drops the item from the
        /// selection map. Removing an item that is not in the map does nothing.
        /// </summary>
        private void Deselect(TreeViewItem treeViewItem)
        {
            treeViewItem.Background = Brushes.White;
            treeViewItem.Foreground = Brushes.Black;
            _treeViewSelectedItems.Remove(treeViewItem);
        }

        /// <summary>
        /// Toggles the item. An item already in the map is deselected; otherwise it is painted
        /// white on blue and added with the current _group. Because of the check, Add never meets a
        /// duplicate key.
        /// </summary>
        private void ChangeSelectedState(TreeViewItem treeViewItem)
        {
            if (_treeViewSelectedItems.ContainsKey(treeViewItem))
            {
                Deselect(treeViewItem);
                return;
            }
            treeViewItem.Background = Brushes.Blue;
            treeViewItem.Foreground = Brushes.White;
            _treeViewSelectedItems.Add(treeViewItem, _group);
        }

        /// <summary>
        /// Climbs the visual tree from the item until it meets the next TreeViewItem or the
        /// TreeView itself. In the second case the as-cast yields null, which means the item is
        /// top-level.
        /// </summary>
        public TreeViewItem GetSelectedTreeViewItemParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);

            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
        /// <summary>
        /// Fills the property list for the newly selected node. The node's MeinIndex is the key
        /// used to find its line in DevicesTxt.
        /// </summary>
        private void TreeViewGroups_OnItemSelected(object sender, RoutedEventArgs e)
        {
            if (gl_TreeViewDontFire == true)
            {
                return;
            }
            _treeViewSelectedItem = (Node)((TreeView)sender).SelectedItem;
            gl_CurrentSelectedItem = _treeViewSelectedItem;

            _selectedItem = e.OriginalSource as TreeViewItem;
            FillListViaTreeView(_treeViewSelectedItem.MeinIndex.ToString());
        }

        /// <summary>
        /// Sorts the property list by the clicked column header.
        /// </summary>
        private void GridViewColumnHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked == null)
            {
                return; // no further processing
            }

            // Clicking the same header again flips the direction. A different header starts
            // ascending and takes over the arrow.
            if (_sortColumn == headerClicked)
            {
                _sortDirection = (_sortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                // The previous header loses its arrow and the 10 pixels added for it, and the new
                // header gains 10 so the arrow fits. For example, a 90-pixel column becomes 100
                // and goes back to 90 when another header is clicked.
                if (_sortColumn != null)
                {
                    _sortColumn.Column.HeaderTemplate = null;
                    _sortColumn.Column.Width = _sortColumn.ActualWidth - 10;
                }

                _sortColumn = headerClicked;
                _sortDirection = ListSortDirection.Ascending;

                headerClicked.Column.Width = headerClicked.ActualWidth + 10;
            }

            if (_sortDirection == ListSortDirection.Ascending)
            {
                headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
            }
            else
            {
                headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
            }

            // The sort key is the property path of the column's display binding. A column without
            // a Binding leaves the path empty.
            string header = string.Empty;
            Binding b = _sortColumn.Column.DisplayMemberBinding as Binding;

            if (b != null)
            {
                header = b.Path.Path;
            }

            // Sorting the default collection view changes the displayed order without touching
            // _OutputCollection itself. Clearing first keeps a single sort level.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(_OutputCollection);

            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(header, _sortDirection);
            dataView.SortDescriptions.Add(sd);
        }

        private void ListViewComputers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        public void ReadFiles()
        {
        }

        /// <summary>
        /// Non-blank lines of the current header file, loaded by ReadGroupsFile.
        /// </summary>
        public static string[] _GroupLines { get; set; }
        public ObservableCollection<Computergroup> _ComputerGroupCollection { get; set; }
        public List<DeviceValues> _MyDevices { get; set; }
        /// <summary>
        /// Rows of the property list, as name/value pairs, for the selected device.
        /// </summary>
        public ObservableCollection<DeviceValues> _OutputCollection { get; set; }
        public ObservableCollection<Tasks> _TasksOpen { get; set; }
        public ObservableCollection<Tasks> _TasksHandled { get; set; }

        /// <summary>
        /// Drops the collected tree paths when the window closes.
        /// </summary>
        private void MainWindowIsClosed_Handler(object sender, EventArgs e)
        {
            _nodeLines.Clear();

        }

        /// <summary>
        /// Recursively records tree paths such as "A|B|C" in _nodeLines. currLine gains "|name" on
        /// entry, and the parent cuts off the last segment after each child returns. A path is
        /// stored only if no stored line already starts with it, so a parent gets no entry of its
        /// own after its children. With A→B, "A|B" is added and "A" is then skipped. After the
        /// outermost call, currLine still holds the root segment.
        /// </summary>
        public void TraverseTreeViewItems(Node treeViewItem)
        {
            currLine += "|" + treeViewItem.Name;

            foreach (Node item in treeViewItem.Children)
            {
                TraverseTreeViewItems(item);
                int id = currLine.LastIndexOf('|');
                if (id > 0)
                {
                    currLine = currLine.Substring(0, id);
                }

            }

            // Nodes begin with a pipe charater, which we ignore .
            if (!_nodeLines.Any(s => s.StartsWith(currLine.TrimStart('|'))))
            {
                _nodeLines.Add(currLine.TrimStart('|'));
            }

        }



        private void AddNewTreeViewItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RenameTreeViewItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void DeleteTreeViewItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CancelContextMenu_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(delegate
                {
                }));
        }

        /// <summary>
        /// Builds a new context menu on every right-click, depending on the kind of node hit:
        /// MeinIndex above 0 is a device, 0 is the root, and below 0 is a category. The menu is
        /// cleared first, so a right-click outside every item shows none.
        /// </summary>
        private void TreeViewGroups_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pt = e.GetPosition(XmlMainGrid);
            TreeViewItem treeViewItem = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);

            TreeViewGroups.ContextMenu = null;

            if (treeViewItem != null)
            {
                // Focusing the item first makes it the tree's selected item, so SelectedItem below
                // is the node that was right-clicked. Handled stops further processing of the
                // click.
                treeViewItem.Focus();
                e.Handled = true;

                _treeViewSelectedItem = (Node)((TreeView)sender).SelectedItem;

                ContextMenu cm = new ContextMenu();

                if (_treeViewSelectedItem.MeinIndex > 0)
                {
                    // Enable is offered only when the icon path contains "disabled", the user is
                    // an administrator and the node's status is "22". Each failed test disables
                    // the item, and nothing enables it again.
                    MenuItem micmAktivieren = new MenuItem();
                    micmAktivieren.Header = gls("Aktivieren");
                    micmAktivieren.Name = "AktivierenIVD";
                    micmAktivieren.Click += ListBoxLogContextMenuItem_Click;
                    if (_treeViewSelectedItem.IconUri.ToLower().Contains("disabled") == false)
                    {
                        micmAktivieren.IsEnabled = false;
                    }
                    cm.Items.Add(micmAktivieren);

                    if (gl_IsAdministrator == false)
                    {
                        micmAktivieren.IsEnabled = false;
                    }

                    if (_treeViewSelectedItem.MeinStatus != "22")
                    {
                        micmAktivieren.IsEnabled = false;
                    }

                    // Disable is the mirror case: an icon path without "disabled", an
                    // administrator, and status "0".
                    MenuItem micmDeaktivieren = new MenuItem();
                    micmDeaktivieren.Header = gls("Deaktivieren");
                    micmDeaktivieren.Name = "DeaktivierenIVD";
                    micmDeaktivieren.Click += ListBoxLogContextMenuItem_Click;
                    if (_treeViewSelectedItem.IconUri.ToLower().Contains("disabled") == true)
                    {
                        micmDeaktivieren.IsEnabled = false;
                    }
                    cm.Items.Add(micmDeaktivieren);

                    if (gl_IsAdministrator == false)
                    {
                        micmDeaktivieren.IsEnabled = false;
                    }

                    if (_treeViewSelectedItem.MeinStatus != "0")
                    {
                        micmDeaktivieren.IsEnabled = false;
                    }

                    Separator sep20 = new Separator();
                    cm.Items.Add(sep20);

                    // Offered for every kind of node. It simply starts a new user query.
                    MenuItem micmScanForChanges = new MenuItem();
                    micmScanForChanges.Header = gls("Nach geänderter Hardware suchen");
                    micmScanForChanges.Name = "ScanForChangesIVD";
                    micmScanForChanges.Click += ListBoxLogContextMenuItem_Click;
                    cm.Items.Add(micmScanForChanges);

                    Separator sep21 = new Separator();
                    cm.Items.Add(sep21);

                    MenuItem micmAbbrechen = new MenuItem();
                    micmAbbrechen.Header = gls("Abbrechen");
                    micmAbbrechen.Name = "AbbrechenIVD";
                    micmAbbrechen.Click += ListBoxLogContextMenuItem_Click;
                    cm.Items.Add(micmAbbrechen);

                    TreeViewGroups.ContextMenu = cm;
                }

                // The root node gets the connect dialog and a rescan.
                if (_treeViewSelectedItem.MeinIndex == 0)
                {
                    MenuItem micmConnect = new MenuItem();
                    micmConnect.Header = gls("Verbindung mit anderem Computer herstellen...");
                    micmConnect.Name = "ConnectIVD";
                    micmConnect.Click += ListBoxLogContextMenuItem_Click;
                    cm.Items.Add(micmConnect);

                    MenuItem micmScanForChanges = new MenuItem();
                    micmScanForChanges.Header = gls("Nach geänderter Hardware suchen");
                    micmScanForChanges.Name = "ScanForChangesIVD";
                    micmScanForChanges.Click += ListBoxLogContextMenuItem_Click;
                    cm.Items.Add(micmScanForChanges);

                    TreeViewGroups.ContextMenu = cm;
                }

                // Category nodes only get a rescan.
                if (_treeViewSelectedItem.MeinIndex < 0)
                {
                    MenuItem micmScanForChanges = new MenuItem();
                    micmScanForChanges.Header = gls("Nach geänderter Hardware suchen");
                    micmScanForChanges.Name = "ScanForChangesIVD";
                    micmScanForChanges.Click += ListBoxLogContextMenuItem_Click;
                    cm.Items.Add(micmScanForChanges);

                    TreeViewGroups.ContextMenu = cm;
                }

            }

            // A right-click closes any inline edit box left open by EditTreeViewItem.
            if (_TextBoxPrevious != null)
            {
                _TextBoxPrevious.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Dispatches on the Name given to each menu item in TreeViewGroups_MouseRightButtonDown.
        /// Names not handled here, including the cancel item, do nothing.
        /// </summary>
        private void ListBoxLogContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Here you parse the sender to find out which ContextMenuItem
            // was clicked and what was the context
            MenuItem mi = e.Source as MenuItem;

            if (mi.Name == "AktivierenIVD")
            {
                // The device line is looked up by the node's number, and field 1 (WMI DeviceID)
                // becomes the instance path for endis. Enabling is deferred: the flag is read by
                // the next 600 ms tick, which calls ActivateDevice.
                string completeline = GetCompleteLine(gl_CurrentSelectedItem.MeinIndex.ToString());
                string[] tempstring = completeline.Split(new string[] { "||" }, StringSplitOptions.None);
                string MyDeviceInstancePath = tempstring[1];
                gl_DeviceTo_Activate = MyDeviceInstancePath;
                gl_ActivateDevice_Now = true;
            }


            if (mi.Name == "DeaktivierenIVD")
            {
                // Field 2 (WMI Name) becomes the title of the confirmation dialog. Only an
                // explicit Yes runs DeactivateDevice; closing the dialog any other way leaves
                // DialogResult false.
                string completeline = GetCompleteLine(gl_CurrentSelectedItem.MeinIndex.ToString());
                string[] tempstring = completeline.Split(new string[] { "||" }, StringSplitOptions.None);
                string MyDeviceInstancePath = tempstring[1];
                string MyDeviceDescription = tempstring[2];

                DeactivateDlgBox DeactivateBox = new DeactivateDlgBox();
                DeactivateBox.Title = MyDeviceDescription;
                DeactivateBox.TextBoxText.Text = gls("Wenn Sie dieses Gerät deaktivieren, funktioniert es nicht mehr. Soll das Gerät deaktiviert werden?");
                DeactivateBox.ButtonOK.Content = gls("_Ja");
                DeactivateBox.ButtonCancel.Content = gls("_Nein");
                DeactivateBox.ShowDialog();

                if (DeactivateBox.DialogResult.HasValue)
                {
                    if (DeactivateBox.DialogResult.Value == true)
                    {
                        DeactivateDevice(MyDeviceInstancePath);
                    }
                }

            }

            if (mi.Name == "ConnectIVD")
            {
                ConnectRemote();
            }

            if (mi.Name == "ScanForChangesIVD")
            {
                StartQueryByUser();
            }

        }

        /// <summary>
        /// Asks for a local or remote target. Either choice writes the name into ComboBoxComputer
        /// and calls StartQueryByUser, which takes the host from there. Cancel changes nothing.
        /// </summary>
        private void ConnectRemote()
        {
            ConnectDlgBox ConnectBox = new ConnectDlgBox();
            ConnectBox.Title = gls("Computer auswählen");
            ConnectBox.LabelText1.Content = gls("Wählen Sie den Computer aus, mit dem Sie sich verbinden möchten.");
            ConnectBox.RadioButtonLocal.Content = gls("_Lokaler Computer");
            ConnectBox.RadioButtonRemote.Content = gls("_Anderer Computer:");
            ConnectBox.ButtonOK.Content = gls("OK");
            ConnectBox.ButtonCancel.Content = gls("Abbrechen");
            ConnectBox.GroupBoxConnect.Header = gls(" Verbinden mit: ");
            ConnectBox.RadioButtonRemote.IsChecked = true;

            ConnectBox.RadioButtonRemote.IsChecked = true;
            ConnectBox.TextBoxComputer.Focus();

            ConnectBox.ShowDialog();

            if (ConnectBox.DialogResult == true)
            {
                if (ConnectBox.RadioButtonRemote.IsChecked == true)
                {
                    ComboBoxComputer.Text = ConnectBox.TextBoxComputer.Text;

                    StartQueryByUser();
                }

                if (ConnectBox.RadioButtonLocal.IsChecked == true)
                {
                    ComboBoxComputer.Text = own_hostname;

                    StartQueryByUser();
                }
            }
        }

        /// <summary>
        /// Returns the nearest element of type T at or above current in the visual tree, or null
        /// once the root has been passed.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current)
       where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }

                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);

            return null;
        }

        /// <summary>
        /// Hit-tests pt on XmlMainGrid and walks up to an enclosing TextBox, then shows it as an
        /// inline editor with the caret at the end. A different editor shown before is hidden
        /// first. Nothing happens when no TextBox encloses the hit.
        /// </summary>
        private void EditTreeViewItem(Point pt)
        {
            DependencyObject parent;

            parent = VisualTreeHelper.GetParent(VisualTreeHelper.HitTest(XmlMainGrid, pt).VisualHit);

            while ((!(parent is TextBox) && (parent != null)))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (parent is TextBox)
            {
                TextBox tb = parent as TextBox;

                if ((_TextBoxPrevious != null) && (_TextBoxPrevious != tb))
                {
                    _TextBoxPrevious.Visibility = Visibility.Hidden;
                }

                _TextBoxPrevious = tb;
                tb.Visibility = Visibility.Visible;
                tb.Background = Brushes.White;
                tb.CaretIndex = tb.Text.Length;
                tb.Focus();
            }
        }

        /// <summary>
        /// Loads the current header file devices{MyInstance}-{hostname}.dat into _GroupLines. When
        /// the file does not exist, _GroupLines keeps its previous value.
        /// </summary>
        private void ReadGroupsFile()
        {
            if (File.Exists(localappdata + "\\" + "devices" + MyInstance + "-" + hostname + ".dat") == false)
            {
                return;
            }

            try
            {
                _GroupLines = File.ReadAllLines(localappdata + "\\" + "devices" + MyInstance + "-" + hostname + ".dat", Encoding.Default);
            }
            catch (System.IO.IOException e)
            {
                // Any read error other than a missing file is fatal: the message is shown and the
                // process exits.
                MessageBox.Show(e.Message);
                Environment.Exit(0);
            }

            // Blank and whitespace-only lines are dropped.
            _GroupLines = (from string s in _GroupLines
                           where !string.IsNullOrWhiteSpace(s)
                           select s).ToArray();
        }

        private delegate Point GetPositionDelegate(IInputElement element);

        /// <summary>
        /// Returns the index of the list row under the mouse, or -1. getPosition is the event's
        /// GetPosition, so each row measures the point in its own coordinates.
        /// </summary>
        private int GetCurrentIndex(GetPositionDelegate getPosition)
        {
            int index = -1;
            for (int i = 0; i < ListViewComputers.Items.Count; i++)
            {
                ListViewItem item = GetListViewItem(i);
                if (IsMouseOverTarget(item, getPosition))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Row containers exist only after the generator has produced them; until then null is
        /// returned.
        /// </summary>
        private ListViewItem GetListViewItem(int index)
        {
            if (ListViewComputers.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return ListViewComputers.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// True when the point, taken relative to target, lies inside the target's descendant
        /// bounds.
        /// </summary>
        private bool IsMouseOverTarget(Visual target, GetPositionDelegate getPosition)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = getPosition((IInputElement)target);

            return bounds.Contains(mousePos);
        }

        /// <summary>
        /// Starts a move drag of all selected rows when the press lands on a row. The payload
        /// dictionary is rebuilt for every drag.
        /// </summary>
        private void ListViewComputers_PreviewMouseLeftButtonDown_Handler(object sender, MouseButtonEventArgs e)
        {
            int index = GetCurrentIndex(e.GetPosition);
            if (index < 0)
            {
                return;
            }

            DragDropEffects dde = DragDropEffects.Move;

            _computers = new Dictionary<DeviceValues, string>();

            // Nothing is dragged while no row is selected yet.
            if (ListViewComputers.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (DeviceValues d in ListViewComputers.SelectedItems)
            {
                _computers[d] = null;
            }

            object listviewitem = ListViewComputers.Items[index];
            // DoDragDrop blocks until the drag ends.
            if (DragDrop.DoDragDrop(ListViewComputers, _computers, dde) != DragDropEffects.None)
            {
                return;
            }
        }

        private void WatchingFiles()
        {
        }

        private void TextFileChanged(object source, FileSystemEventArgs e)
        {
        }

        private void ReadJobsFiles()
        {
        }

        /// <summary>
        /// Record for a scheduled job: name, type, time, group, days and computers, all as plain
        /// strings.
        /// </summary>
        public class Tasks
        {
            public string Name { get; set; }
            public string Type { get; set; }
            public string Time { get; set; }
            public string Group { get; set; }
            public string Days { get; set; }
            public string Computers { get; set; }
        }

        /// <summary>
        /// A group with a parent name and an observable member list, which the constructor creates
        /// empty.
        /// </summary>
        public class Computergroup
        {
            public string GourpName { get; set; }
            public string ParentName { get; set; }

            public ObservableCollection<DeviceValues> ComputerGroupMembers { get; set; }

            public Computergroup()
            {
                ComputerGroupMembers = new ObservableCollection<DeviceValues>();
            }
        }

        /// <summary>
        /// One row of the property list: Name is the label and Wert the value. Several rows share a
        /// blank Name when a property has more than one value.
        /// </summary>
        public class DeviceValues
        {
            public string Name { get; set; }
            public string Wert { get; set; }
        }

        private class Member
        {
            public string filename { get; set; }
            public string content { get; set; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RefreshDevices();
        }

        /// <summary>
        /// Resets the view model and its index counter, marks the view for redisplay on the next
        /// 600 ms tick, and re-reads the header file. It runs after every query start and after
        /// each copy of a newer sorted file.
        /// </summary>
        private void RefreshDevices()
        {
            MainWindowVM.MyIndex = 0;

            MainWindowVM.ClearAll();
  
            gl_ShowAllDevices = true;

            ReadGroupsFile();
        }

        /// <summary>
        /// Every 2 seconds it starts a background device query, unless one is running, the host is
        /// marked unreachable or a user query is pending. After each user query it also starts the
        /// driver and OS version threads once.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // 2 sec
            // Wenn wir nicht lokal sind, setzen wir den Counter hoch, um ihn dann wieder in einer Sek. zu refreshen
            // somit erhalten wir ein Refresh bei Remote nicht in jeder Sekunde sondern nur alle zwei Sek. ... spart Traffic.

            if (gl_WeAreLocal == false)
            {
                // Remote pacing. The counter goes to 1 and the tick proceeds; next time it reaches
                // 2, is reset and the tick returns. Remote hosts are therefore polled on every
                // second tick, about every 4 seconds, while local hosts are polled every 2
                // seconds.
                dispatcherTimer_Tick_counter++;
                if (dispatcherTimer_Tick_counter > 1)
                {
                    dispatcherTimer_Tick_counter = 0;
                    return;
                }
            }


            // No background queries while the host is marked unreachable or a user query is
            // pending.
            if (gl_RPCNotAvailable == true)
            {
                return;
            }

            if (gl_ManualQueryIsRunning == true)
            {
                return;
            }

            if (gl_RPCRequestIsRunning == false)
            {
                // The header file gets the "-new-" name, which makes WMI_Query write a sorted copy
                // afterwards. The flag is raised before Start, so the next tick of either timer
                // already sees the query as running.
                Thread5SecTimer = new Thread(() => WMI_Query("devices" + MyInstance + "-new-" + hostname + ".dat"));
                if (Thread5SecTimer.ThreadState != System.Threading.ThreadState.Running)
                {
                    gl_RPCRequestIsRunning = true;
                    Thread5SecTimer.Start();
                }
            }

            if (gl_GetDriverVersionNow == true)
            {
                // The request flag is cleared immediately, so driver versions are fetched once per
                // user query rather than on every tick.
                ThreadGetDriverVersion = new Thread(() => GetDriverVersion());
                if (ThreadGetDriverVersion.ThreadState != System.Threading.ThreadState.Running)
                {
                    ThreadGetDriverVersion.Start();
                }
                gl_GetDriverVersionNow = false;
            }

            // Same one-off pattern for the OS caption and build.
            if (gl_GetOsVersionNow == true)
            {
                ThreadGetOsVersion = new Thread(() => GetOsVersion());
                if (ThreadGetOsVersion.ThreadState != System.Threading.ThreadState.Running)
                {
                    ThreadGetOsVersion.Start();
                }
                gl_GetOsVersionNow = false;
            }

        }

        /// <summary>
        /// Runs every 600 ms on the UI thread and carries the main control flow. The sections run
        /// in order and several of them return early, so the later steps wait for a following tick.
        /// </summary>
        private void dispatcherTimer1Second_Tick(object sender, EventArgs e)
        {

            // Example: the value 4 set by the copy-instance-path button hides the info text after
            // four ticks, about 2.4 seconds.
            if (gl_TextBoxInfoVisible > 0)
            {
                gl_TextBoxInfoVisible--;
                if (gl_TextBoxInfoVisible == 0)
                {
                    TextBoxInfo.Visibility = Visibility.Hidden;
                }
            }


            // vendors.txt is loaded once, on the first tick.
            if (gl_VendorsAlreadyRead == false)
            {
                gl_VendorsAlreadyRead = true;
                ReadVendors();
            }


            // A pending enable from the context menu runs here and ends the tick. The list is
            // cleared because its content no longer matches the device state.
            if (gl_ActivateDevice_Now == true)
            {
                gl_ActivateDevice_Now = false;
                _OutputCollection.Clear();
                ActivateDevice(gl_DeviceTo_Activate);
                gl_DeviceTo_Activate = "";
                return;
            }

            // While the host is marked unreachable, the tree is greyed and disabled and nothing
            // else runs in this tick. StartQueryByUser clears the flag.
            if (gl_RPCNotAvailable == true)
            {
                var bc = new BrushConverter();
                TreeViewGroups.Background = (Brush)bc.ConvertFrom("#FFF9F9F9");
                TreeViewGroups.IsEnabled = false;
                return;
            }
            else
            {
                TreeViewGroups.Background = Brushes.White;
                TreeViewGroups.IsEnabled = true;
            }

            // Runs only while the counter is 1, i.e. on the second tick at about 1.2 seconds,
            // before the 2-second timer first fires. It starts the first device query and reloads
            // the view from any header file already there.
            if (Timer1SecondCounter == 1 && gl_RPCRequestIsRunning == false)
            {
                Thread n = new Thread(() => WMI_Query("devices" + MyInstance + "-new-" + hostname + ".dat"));
                if (n.ThreadState != System.Threading.ThreadState.Running)
                {
                    gl_RPCRequestIsRunning = true;
                    n.Start();
                }

                LabelPleaseWait.Visibility = Visibility.Hidden;

                // At this point the view is built from whatever header file exists. The query just
                // started updates it later through the comparison step below.
                RefreshDevices();

            }

            // The counter keeps rising past 1, so the first-query step never repeats.
            Timer1SecondCounter++;

            // Shows the device view once data has been reloaded and no user query is pending. The
            // flag makes this happen once per refresh.
            if (gl_ShowAllDevices == true && gl_ManualQueryIsRunning == false)
            {
                ButtonStart.IsEnabled = true;
                LabelPleaseWait.Visibility = Visibility.Hidden;
                ShowLabels();

                MainWindowVM.ShowAllDevices();

               gl_ShowAllDevices = false;
            }

            // A user query requested by StartQueryByUser starts here as soon as no other query
            // runs. While one is running, the request waits for a later tick.
            if (gl_StartQueryByUser == true && gl_RPCRequestIsRunning == false)
            {
                ThreadQueryByUser = new Thread(() => WMI_Query("devices" + MyInstance + "-new-" + hostname + ".dat"));
                if (ThreadQueryByUser.ThreadState != System.Threading.ThreadState.Running)
                {
                    gl_RPCRequestIsRunning = true;
                    ThreadQueryByUser.Start();
                }

                RefreshDevices();
                gl_StartQueryByUser = false;

            }

            // When no query runs and the current header file differs from the sorted output of the
            // last query, the sorted file is copied over the current one, then the category flags
            // and the view are refreshed. A missing file counts as a difference, because
            // FilesAreEqual returns false on any IOException, FileNotFoundException included. If
            // the host name holds characters other than letters, digits, '-', '.', '_' and ':',
            // the copy is left out but the refresh still happens.
            if (gl_RPCRequestIsRunning == false && FilesAreEqual("devices" + MyInstance + "-" + hostname + ".dat", "devices" + MyInstance + "-sorted-" + hostname + ".dat") == false)
            {
                Process thisProc = Process.GetCurrentProcess();

                string argumente = "";

                if (IsSafeHostname(hostname))
                {
                    Process process = new Process();
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    process.StartInfo = startInfo;
                    startInfo.CreateNoWindow = true;
                    startInfo.UseShellExecute = false;
                    startInfo.FileName = "cmd.exe";
                    startInfo.WindowStyle = ProcessWindowStyle.Normal;
                    // Example with instance 12345 and host PC1: devices12345-sorted-PC1.dat is
                    // copied onto devices12345-PC1.dat in localappdata. The copy is awaited, so
                    // CheckForDisabledDevices reads the new file.
                    argumente = "/c copy \"" + localappdata + "\\devices" + MyInstance + "-sorted-" + hostname + ".dat\" " + "\"" + localappdata + "\\devices" + MyInstance + "-" + hostname + ".dat\"";
                    startInfo.Arguments = argumente;
                    process.Start();
                    process.WaitForExit();
                    process.Close();
                }

                // The category flags are recomputed from the freshly copied file before the view
                // reloads it.
                CheckForDisabledDevices();

                RefreshDevices();
            }


            // Results from the worker threads reach the UI here on every tick: measured time, OS
            // text and window title.
            double xMeasuredTime = Math.Round(gl_MeasuredTime_double, 3);
            LabelTime.Content = xMeasuredTime.ToString();

            TextBoxOs.Text = gl_OperatingSystem + "  " + gl_Architecture;

            this.Title = hostname + " - DeviceTool";
        }

        /// <summary>
        /// Runs on a background thread. It queries every Win32_PnPEntity of hostname and writes two
        /// files: the detail file devices{MyInstance}-{hostname}.txt with each device's fields, and
        /// the header file named by devices_file with one "host||category||name||errorcode||number"
        /// line per numbered device. Numbers start at 1 and rise by one per numbered device. The
        /// same number ends the device's DevicesTxt line, which is what GetCompleteLine matches
        /// against a node's MeinIndex.
        /// </summary>
        private void WMI_Query(string devices_file)
        {
            // Also raised here, so a direct call marks the query as running; the timer callers
            // raise it before Start as well.
            gl_RPCRequestIsRunning = true;

            int counter = 0;

            // Copy of the host name for the error dialog, because StartQueryByUser may change
            // hostname while this thread is still running.
            string hostname_rescued = hostname;

            string line = "";
            // Start time for gl_MeasuredTime.
            DateTime dateTime1 = System.DateTime.Now;
            StreamWriter textfile = null;
            StreamWriter headerfile1 = null;

            try
            {
                // 20-second connection timeout, and impersonation of the caller's credentials on
                // the target.
                ConnectionOptions options = new ConnectionOptions();

                options.Timeout = TimeSpan.FromSeconds(20);
                options.Impersonation = ImpersonationLevel.Impersonate;

                // Decided per query, so switching hosts updates gl_WeAreLocal.
                CheckIfLocal();


                // For example \\PC1\root\cimv2. Connect throws for an unreachable host or missing
                // rights, which ends in the catch below.
                ManagementScope scope1 = new ManagementScope("\\\\" + hostname + "\\root\\cimv2", options);
                scope1.Connect();

                Int32 deviceheader_number = 1;

                // All Plug and Play entities, including those without a class GUID.
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPEntity");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope1, query);
                ManagementObjectCollection queryCollection = searcher.Get();


                // Both files are overwritten rather than appended. Encoding.Default is the system
                // ANSI code page, the same encoding every reader of these files uses.
                textfile = new StreamWriter(localappdata + "\\" + "devices" + MyInstance + "-" + hostname + ".txt", false, Encoding.Default);
                headerfile1 = new StreamWriter(localappdata + "\\" + devices_file, false, Encoding.Default);

                // The tree is re-enabled on the UI thread as soon as the connection works.
                this.Dispatcher.Invoke((System.Action)(() =>
                {
                    TreeViewGroups.IsEnabled = true;
                }));


                foreach (ManagementObject m in queryCollection)
                {
                    string tempStringForComparing = "";

                    // Multi-valued IDs are joined with five spaces, and FillListViaTreeView splits
                    // on the same five spaces to show one ID per row. A read or cast failure
                    // leaves the field empty.
                    String Win32_PnPEntity_HardwareID = "";
                    try
                    {
                        if (m["HardwareID"] != null)
                        {
                            foreach (string node in (string[])m["HardwareID"])
                            {
                                Win32_PnPEntity_HardwareID = Win32_PnPEntity_HardwareID + node + "     ";
                            }
                            Win32_PnPEntity_HardwareID = Win32_PnPEntity_HardwareID.TrimEnd();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    String Win32_PnPEntity_CompatibleID = "";
                    try
                    {
                        if (m["CompatibleID"] != null)
                        {
                            foreach (string node in (string[])m["CompatibleID"])
                            {
                                Win32_PnPEntity_CompatibleID = Win32_PnPEntity_CompatibleID + node + "     ";
                            }
                            Win32_PnPEntity_CompatibleID = Win32_PnPEntity_CompatibleID.TrimEnd();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Field order after splitting on "||": 0 error code, 1 DeviceID, 2 Name, 3
                    // Caption, 4 ClassGuid, 5 PNPDeviceID, 6 Manufacturer, 7 Service, 8
                    // Description, 9 hardware IDs, 10 compatible IDs, 11 Status. A null property
                    // becomes an empty field. FillListViaTreeView and the context menu depend on
                    // these positions.
                    tempStringForComparing = m["ConfigManagerErrorCode"] + "||" + m["DeviceID"] + "||" + m["Name"] + "||" + m["Caption"] + "||" + m["ClassGuid"] + "||" + m["PNPDeviceID"] + "||" + m["Manufacturer"] + "||" + m["Service"] + "||" + m["Description"] + "||" + Win32_PnPEntity_HardwareID + "||" + Win32_PnPEntity_CompatibleID + "||" + m["Status"];
                    textfile.Write(m["ConfigManagerErrorCode"] + "||" + m["DeviceID"] + "||" + m["Name"] + "||" + m["Caption"] + "||" + m["ClassGuid"] + "||" + m["PNPDeviceID"] + "||" + m["Manufacturer"] + "||" + m["Service"] + "||" + m["Description"] + "||" + Win32_PnPEntity_HardwareID + "||" + Win32_PnPEntity_CompatibleID + "||" + m["Status"]);

                    // line mirrors the detail-file text and receives the same number suffix below.
                    line = tempStringForComparing;

                    // Each known class GUID adds one header line under the label written beside
                    // it, plus a device number on both the detail line and the DevicesTxt line. A
                    // device whose GUID matches none of them keeps its line without a number, so
                    // it never reaches the header file and GetCompleteLine cannot find it.
                    if (m["ClassGuid"] != null)
                    {
                        if (m["ClassGuid"].ToString().ToLower() == "{36fc9e60-c465-11cf-8056-444553540000}")
                        {
                            // Category labels pass through gls, so the header file is written in
                            // the current UI language, and CheckForDisabledDevices matches the
                            // lines with the same gls call. Example in German: on host PC1, a
                            // second numbered device that is a USB controller named X with error
                            // code 0 gives "PC1||USB-Controller||X||0||2".
                            headerfile1.WriteLine(hostname + gls("||USB-Controller||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        //--------------------------
                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e972-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Netzwerkadapter||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        //--------------------------
                        if (m["ClassGuid"].ToString().ToLower() == "{eec5ad98-8080-425f-922a-dabf3de3f69a}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Tragbare Geräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e967-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Laufwerke||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e965-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||DVD/CD-ROM-Laufwerke||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{72631e54-78a4-11d0-bcf7-00aa00b7b32a}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Akkus||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e978-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Anschlüsse (COM & LPT)||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e96c-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Audio-, Video- und Gamecontroller||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{53d29ef7-377c-4d14-864b-eb3a85769359}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Biometrische Geräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}")
                        {
                            // This label carries a trailing space. WMI_Query,
                            // CheckForDisabledDevices and gls all use the identical string, so
                            // changing it in only one place breaks the match.
                            headerfile1.WriteLine(hostname + gls("||Bluetooth ||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        // The Computer-class device name is also the source of the architecture: a
                        // name containing x86 or x64 sets gl_Architecture. If neither appears, the
                        // previous value is kept.
                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e966-e325-11ce-bfc1-08002be10318}")
                        {
                            if (m["Name"].ToString().ToLower().Contains("x86"))
                            {
                                gl_Architecture = "x86";
                            }

                            if (m["Name"].ToString().ToLower().Contains("x64"))
                            {
                                gl_Architecture = "x64";
                            }

                            headerfile1.WriteLine(hostname + gls("||Computer||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{745a17a0-74d3-11d0-b6fe-00a0c90f57da}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Eingabegeräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e968-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Grafikkarten||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e96a-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||IDE ATA/ATAPI-Controller||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{6bdd1fc1-810f-11d0-bec7-08002be2092f}")
                        {
                            headerfile1.WriteLine(hostname + gls("||IEEE 1394 Bus-Hostcontroller||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e96f-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Mäuse und andere Zeigegeräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e96e-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Monitore||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{50127dc3-0f36-415e-a6cc-4cb3be910b65}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Prozessoren||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{5175d334-c371-4806-b3ba-71fd53c9258d}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Sensoren||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{d94ee5d8-d189-4994-83d2-f68d7d41b0e6}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Sicherheitsgeräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e970-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Speichertechnologietreiber||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e97d-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Systemgeräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{6bdd1fc6-810f-11d0-bec7-08002be2092f}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Bildverarbeitungsgeräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e969-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Diskettenlaufwerkcontroller||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e980-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Diskettenlaufwerke||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e96b-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Tastaturen||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{1ed2bbf9-11f0-4084-b21f-ad83a8e6dcdc}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Druckwarteschlangen||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e979-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Drucker||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{62f9c741-b25a-46ce-b54c-9bccce08b6f2}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Softwaregeräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{4d36e97b-e325-11ce-bfc1-08002be10318}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Speichercontroller||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{c30ecea0-11ef-4ef9-b02e-6af81e6e65c0}")
                        {
                            headerfile1.WriteLine(hostname + gls("||WSD Druckprovider||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{c166523c-fe0c-4a94-a586-f1a80cfbbf3e}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Audioeingänge und -ausgänge||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{71a27cdd-812a-11d0-bec7-08002be2092f}")
                        {
                            // Trailing space again, kept identical in gls and
                            // CheckForDisabledDevices.
                            headerfile1.WriteLine(hostname + gls("||Speichervolumes ||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{50dd5230-ba8a-11d1-bf5d-0000f805f530}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Smartcard-Leser||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{8ecc055d-047f-11d1-a537-0000f8753ed1}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Nicht-PnP-Treiber||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{db4f6ddd-9c0e-45e4-9597-78dbbad0f412}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Smartcardfilter||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{f2e7dd72-6468-4e36-b6f1-6488f42c1b52}")
                        {
                            // This label, the thermal-framework label and the DAQCard label have
                            // no entry in gls, so they are written unchanged in both languages.
                            headerfile1.WriteLine(hostname + gls("||Firmware||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{a0a588a4-c46f-4b37-b7ea-c82fe89870c6}")
                        {
                            headerfile1.WriteLine(hostname + gls("||SD-Hostadapter||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{c3077fcd-9c3c-482f-9317-460712f23efd}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Intel(R) Dynamic Platform and Thermal Framework Manager||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{ca3e7ab9-b4c3-4ae6-8251-579ef933890f}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Kameras||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{337b6a7d-6400-4a90-af29-9924ee97532f}")
                        {
                            headerfile1.WriteLine(hostname + gls("||DAQCard||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }
                        if (m["ClassGuid"].ToString().ToLower() == "{88bae032-5a81-49f0-bc3d-a4ff138216d6}")
                        {
                            headerfile1.WriteLine(hostname + gls("||USB-Geräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{e6f1aa1c-7f3b-4473-b2e8-c97d8ac71d53}")
                        {
                            headerfile1.WriteLine(hostname + gls("||USB-Connector-Manager||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{5c4c3332-344d-483c-8739-259e934c9cc8}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Softwarekomponenten||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        if (m["ClassGuid"].ToString().ToLower() == "{ec25d3f0-64b5-44e5-8522-b9b75a400749}")
                        {
                            headerfile1.WriteLine(hostname + gls("||Systemmanagement-Geräte||") + m["Name"] + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                            textfile.Write("||" + deviceheader_number);
                            line += "||" + deviceheader_number;
                            deviceheader_number++;
                        }

                        // Writing a newline with WriteLine ends the detail line and adds an empty
                        // line after it.
                        textfile.WriteLine(Environment.NewLine);

                        // Every device with a class GUID gets a DevicesTxt slot, whether it was
                        // numbered or not.
                        DevicesTxt[counter] = line;
                        counter++;

                    }
                    else
                    {
                        // Devices without any class GUID all go under Andere Geräte (or its
                        // English label), with a fixed placeholder name when WMI reports none.
                        string devicename = "";
                        if (m["Name"] == null)
                        {
                            devicename = "Unbekanntes Gerät";
                        }
                        else
                        {
                            devicename = m["Name"].ToString();
                        }

                        headerfile1.WriteLine(hostname + gls("||Andere Geräte||") + devicename + "||" + m["ConfigManagerErrorCode"] + "||" + deviceheader_number);
                        textfile.Write("||" + deviceheader_number);
                        line += "||" + deviceheader_number;
                        deviceheader_number++;
                        textfile.WriteLine(Environment.NewLine);

                        DevicesTxt[counter] = line;
                        counter++;

                    }
                }

                // The header file is closed before sorting so that SortDevices can read it.
                headerfile1.Close();

                // Only a "-new-" file is sorted, and the host part is compared case-insensitively.
                // SortDevices writes devices{MyInstance}-sorted-{hostname}.dat next to it, which
                // the 600 ms tick compares with the current file and copies over it.
                if (devices_file.ToLower() == "devices" + MyInstance + "-new-" + hostname.ToLower() + ".dat")
                {
                    SortDevices(localappdata + "\\" + "devices" + MyInstance + "-new-" + hostname + ".dat");
                }

                textfile.Close();

                // Count of DevicesTxt entries that GetCompleteLine searches.
                gl_DevicesTxtCounter = counter;

                DateTime dateTime2 = System.DateTime.Now;

                // Elapsed time of the whole query, including connecting and writing the files.
                string thisTime = dateTime2.Subtract(dateTime1).TotalSeconds.ToString();
                gl_MeasuredTime = thisTime;
                gl_MeasuredTime_double = dateTime2.Subtract(dateTime1).TotalSeconds;

                this.Dispatcher.Invoke((System.Action)(() =>
                {
                }));
            }
            catch (Exception exxx)
            {
                // On failure both files are closed, the running flag is dropped and the buttons
                // and labels are reset on the UI thread.
                if (textfile != null) textfile.Close();
                if (headerfile1 != null) headerfile1.Close();
                gl_RPCRequestIsRunning = false;

                this.Dispatcher.Invoke((System.Action)(() =>
                {
                    ButtonStart.IsEnabled = true;
                    LabelPleaseWait.Visibility = Visibility.Hidden;
                    LabelTime.Content = "";
                }));

                this.Dispatcher.Invoke((System.Action)(() =>
                {
                    NoConnectionDlgBox NoConnection = new NoConnectionDlgBox();
                    NoConnection.Title = gls("Keine Verbindung - ") + hostname_rescued;
                    NoConnection.TextBoxMessage.Text = exxx.Message;
                    // Messages containing "abgebrochen" or "aborted" are treated as a cancelled
                    // query, such as the thread abort from StartQueryByUser, and show no dialog.
                    // Any other error marks the host unreachable, which stops the timer queries
                    // and greys the tree, and then shows the message.
                    bool abortError = false;
                    if (exxx.Message.ToLower().Contains("abgebrochen") == true)
                    {
                        abortError = true;
                    }
                    if (exxx.Message.ToLower().Contains("aborted") == true)
                    {
                        abortError = true;
                    }

                    if (abortError == false)
                    {
                        gl_RPCNotAvailable = true;
                        NoConnection.ShowDialog();

                        if (NoConnection.DialogResult.HasValue)
                        {
                            if (NoConnection.DialogResult.Value == true)
                            {
                            }
                        }
                    }
                }));
            }

            // Reached after success and after a handled failure, but not after a thread abort,
            // which the runtime raises again at the end of the catch block. The flags are cleared
            // and the category flags are recomputed from the current header file.
            gl_RPCRequestIsRunning = false;
            gl_ManualQueryIsRunning = false;
            CheckForDisabledDevices();
        }

        /// <summary>
        /// Recomputes the per-category _Expand flags from the current header file. Every line whose
        /// prefix is "host||label||" and whose field 3 (the error code) is not "0" sets its
        /// category's flag; for example "PC1||Laufwerke||Disk||22||5" sets Laufwerke_Expand. The
        /// labels come from gls as in WMI_Query, so the prefixes match only while the file was
        /// written in the current language. A missing file leaves every flag false, and read errors
        /// are ignored.
        /// </summary>
        void CheckForDisabledDevices()
        {
            // Every flag starts false on each call, so a category that is now fine or absent is
            // not still marked from an earlier scan or host.
            USBController_Expand = false;
            Netzwerkadapter_Expand = false;
            TragbareGeraete_Expand = false;
            Laufwerke_Expand = false;
            DVDCDROMLaufwerke_Expand = false;
            Akkus_Expand = false;
            AndereGeraete_Expand = false;
            AnschluesseCOMLPT_Expand = false;
            AudioVideoundGamecontroller_Expand = false;
            BiometrischeGeraete_Expand = false;
            BluetoothFunkgeraet_Expand = false;
            Computer_Expand = false;
            Eingabegeraete_Expand = false;
            Grafikkarten_Expand = false;
            IDEATAATAPIController_Expand = false;
            IEEE1394BusHostcontroller_Expand = false;
            MaeuseundandereZeigegeraete_Expand = false;
            Monitore_Expand = false;
            Prozessoren_Expand = false;
            Sensoren_Expand = false;
            Sicherheitsgeraete_Expand = false;
            Speichertechnologietreiber_Expand = false;
            Systemgeraete_Expand = false;
            Bildverarbeitungsgeraete_Expand = false;
            Diskettenlaufwerkcontroller_Expand = false;
            Diskettenlaufwerke_Expand = false;
            Tastaturen_Expand = false;
            Druckwarteschlangen_Expand = false;
            Drucker_Expand = false;
            Softwaregeraete_Expand = false;
            Speichercontroller_Expand = false;
            WSDDruckprovider_Expand = false;
            AudioEinAusgaenge_Expand = false;
            Speichervolumes_Expand = false;
            Smartcardreaders_Expand = false;
            NichtPnPTreiber_Expand = false;
            Smartcardfilter_Expand = false;
            Firmware_Expand = false;
            SDHostadapter_Expand = false;
            IntelDynamicPlatform_Expand = false;
            Kameras_Expand = false;
            DAQCard_Expand = false;
            USBGeraete_Expand = false;
            USBConnectorManager_Expand = false;
            Softwarekomponenten_Expand = false;
            SystemmanagementGeraete_Expand = false;

            if (File.Exists(localappdata + "\\" + "devices" + MyInstance + "-" + hostname + ".dat") == false)
            {
                return;
            }

            try
            {
                StreamReader file = new StreamReader(localappdata + "\\" + "devices" + MyInstance + "-" + hostname + ".dat", Encoding.Default);
                string line;

                while (file.Peek() != -1)
                {
                    line = file.ReadLine();

                    // Each line is tested against every label. Because the prefix includes
                    // hostname, lines written for another host name never match.
                    if (line.StartsWith(hostname + gls("||USB-Controller||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            USBController_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Netzwerkadapter||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Netzwerkadapter_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Tragbare Geräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            TragbareGeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Laufwerke||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Laufwerke_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||DVD/CD-ROM-Laufwerke||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            DVDCDROMLaufwerke_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Akkus||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Akkus_Expand = true;
                        }
                    }

                    // Devices without a class GUID are checked under this label.
                    if (line.StartsWith(hostname + gls("||Andere Geräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            AndereGeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Anschlüsse (COM & LPT)||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            AnschluesseCOMLPT_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Audio-, Video- und Gamecontroller||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            AudioVideoundGamecontroller_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Biometrische Geräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            BiometrischeGeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Bluetooth ||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            BluetoothFunkgeraet_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Computer||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Computer_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Eingabegeräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Eingabegeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Grafikkarten||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Grafikkarten_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||IDE ATA/ATAPI-Controller||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            IDEATAATAPIController_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||IEEE 1394 Bus-Hostcontroller||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            IEEE1394BusHostcontroller_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Mäuse und andere Zeigegeräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            MaeuseundandereZeigegeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Monitore||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Monitore_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Prozessoren||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Prozessoren_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Sensoren||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Sensoren_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Sicherheitsgeräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Sicherheitsgeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Speichertechnologietreiber||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Speichertechnologietreiber_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Systemgeräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Systemgeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Bildverarbeitungsgeräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Bildverarbeitungsgeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Diskettenlaufwerkcontroller||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Diskettenlaufwerkcontroller_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Diskettenlaufwerke||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Diskettenlaufwerke_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Tastaturen||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Tastaturen_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Druckwarteschlangen||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Druckwarteschlangen_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Drucker||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Drucker_Expand = true;
                        }
                    }
                    if (line.StartsWith(hostname + gls("||Softwaregeräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Softwaregeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Speichercontroller||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Speichercontroller_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||WSD Druckprovider||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            WSDDruckprovider_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Audioeingänge und -ausgänge||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            AudioEinAusgaenge_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Speichervolumes ||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Speichervolumes_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Smartcard-Leser||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Smartcardreaders_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Nicht-PnP-Treiber||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            NichtPnPTreiber_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Smartcardfilter||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Smartcardfilter_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Firmware||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Firmware_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||SD-Hostadapter||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            SDHostadapter_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Intel(R) Dynamic Platform and Thermal Framework Manager||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            IntelDynamicPlatform_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Kameras||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Kameras_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||DAQCard||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            DAQCard_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||USB-Geräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            USBGeraete_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||USB-Connector-Manager||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            USBConnectorManager_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Softwarekomponenten||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            Softwarekomponenten_Expand = true;
                        }
                    }

                    if (line.StartsWith(hostname + gls("||Systemmanagement-Geräte||")))
                    {
                        if (line.Split(new string[] { "||" }, StringSplitOptions.None)[3] != "0")
                        {
                            SystemmanagementGeraete_Expand = true;
                        }
                    }
                }

                file.Close();
            }
            catch (Exception)
            {
            }
        }

        private void msg(string msgtext)
        {
            MessageBox.Show(msgtext);
        }

        private void TreeViewGroups_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Nicht verwendet - OnItemSelected wird verwendet
        }

        /// <summary>
        /// Returns the DevicesTxt line whose last field equals device_index, or "" when there is
        /// none. The "||" in the suffix stops index 1 from matching a line ending in "||11". When
        /// several lines match, the last one wins. The lookup is a linear scan of the first
        /// gl_DevicesTxtCounter entries.
        /// </summary>
        private string GetCompleteLine(string device_index)
        {
            string returnvalue = "";
            string templine = "";
            try
            {
                for (int i = 0; i < gl_DevicesTxtCounter; i++)
                {
                    templine = DevicesTxt[i];
                    if (templine.EndsWith("||" + device_index))
                    {
                        returnvalue = templine;
                    }
                }
            }
            catch (Exception)
            {
            }
            return returnvalue;
        }

        /// <summary>
        /// Same search as GetCompleteLine, but over the detail .txt file instead of the in-memory
        /// array.
        /// </summary>
        private string GetCompleteLine_old(string device_index)
        {
            string returnvalue = "";
            string templine = "";
            try
            {
                StreamReader file = new StreamReader(localappdata + "\\" + "devices" + MyInstance + "-" + hostname + ".txt", Encoding.Default);

                while (file.Peek() != -1)
                {
                    templine = file.ReadLine();
                    if (templine.EndsWith("||" + device_index))
                    {
                        returnvalue = templine;
                    }
                }

                file.Close();
            }
            catch (Exception)
            {
            }
            return returnvalue;
        }



        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            StartQueryByUser();
        }

        /// <summary>
        /// Starts a fresh scan of the host typed in ComboBoxComputer. Running worker threads are
        /// aborted and a new instance number is drawn so that new temp files are used. View and
        /// list are cleared, and flags are raised for the timers to start the query, driver and OS
        /// threads. The entered name is moved to the front of the saved history.
        /// </summary>
        private void StartQueryByUser()
        {
            // Threads still working for the previous host or instance are aborted. WMI_Query's
            // catch recognises the abort and shows no error.
            if (Thread5SecTimer != null && Thread5SecTimer.ThreadState == System.Threading.ThreadState.Running)
            {
                Thread5SecTimer.Abort();
            }

            if (ThreadQueryByUser != null && ThreadQueryByUser.ThreadState == System.Threading.ThreadState.Running)
            {
                ThreadQueryByUser.Abort();
            }

            if (ThreadGetDriverVersion != null && ThreadGetDriverVersion.ThreadState == System.Threading.ThreadState.Running)
            {
                ThreadGetDriverVersion.Abort();
            }

            if (ThreadGetOsVersion != null && ThreadGetOsVersion.ThreadState == System.Threading.ThreadState.Running)
            {
                ThreadGetOsVersion.Abort();
            }


            // New instance number: the next query writes new file names, so the previous number's
            // files are no longer read.
            MyInstance = RandomNumber(10000, 100000).ToString();

            HideLabels();

            LabelSwitchingLanguage.Visibility = Visibility.Hidden;

            // Clears the unreachable state so the timers try again.
            gl_RPCNotAvailable = false;

            LabelPleaseWait.Visibility = Visibility.Visible;

            // The remembered expanded nodes are kept only while the host stays the same, compared
            // without regard to case.
            if ((hostname.ToLower() != ComboBoxComputer.Text.Trim().ToLower()))
            {
                MainWindowVM.ExpandedMerker.Clear();
            }

            // From here on every file name uses the new host.
            hostname = ComboBoxComputer.Text.Trim();

            _OutputCollection.Clear();

            MainWindowVM.MyIndex = 0;
            MainWindowVM.ClearAll();

            // Both flags are read by the 600 ms tick. The request flag starts the query; the
            // manual flag holds back the 2-second tick and the device view until WMI_Query
            // finishes.
            gl_ManualQueryIsRunning = true;
            gl_StartQueryByUser = true;

            // Driver and OS information are fetched once more for the new host by the 2-second
            // tick, and the OS text stays empty until then.
            gl_GetDriverVersionNow = true;
            gl_GetOsVersionNow = true;
            gl_OperatingSystem = "";

            string tempstringBack = ComboBoxComputer.Text;
            string tempstring = ComboBoxComputer.Text;
            // Most-recently-used list: entries equal to the text (ignoring case) are removed, then
            // the text is inserted at the top. Example: items [B, A] with text "a" give [a, B].
            for (int j = 0; j < ComboBoxComputer.Items.Count; j++)
            {
                if (ComboBoxComputer.Items[j].ToString().ToLower() == ComboBoxComputer.Text.ToLower())
                {
                    ComboBoxComputer.Items.RemoveAt(j);
                }
            }
            ComboBoxComputer.Items.Insert(0, tempstring);

            try
            {
                // History goes to %LOCALAPPDATA%\temp, not to localappdata. Write failures are
                // ignored.
                StreamWriter file2 = new StreamWriter(Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\" + "temp" + "\\" + "DeviceTool_ComboBoxComputerHistory.txt", false, Encoding.Default);
                for (int j = 0; j < ComboBoxComputer.Items.Count; j++)
                {
                    file2.WriteLine(ComboBoxComputer.Items[j].ToString());
                }
                file2.Close();
            }
            catch (Exception)
            {
            }

            // Puts back the text the user typed, which changing the item list may have altered.
            ComboBoxComputer.Text = tempstringBack;
        }

        /// <summary>
        /// Loads at most the first 16 history lines into the combo box. A missing file leaves the
        /// box empty.
        /// </summary>
        private void Read_ComboBoxHistory()
        {
            // Computer-Historie wieder einlesen
            try
            {
                string[] PasswordHistoryLines = File.ReadLines(Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\" + "temp" + "\\" + "DeviceTool_ComboBoxComputerHistory.txt").ToArray();
                int i = PasswordHistoryLines.Length;
                if (i > 16)
                {
                    i = 16;
                }
                for (int j = 0; j < i; j++)
                {
                    ComboBoxComputer.Items.Add(PasswordHistoryLines[j]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the property list for a tree index. A negative index (category) shows nothing, 0
        /// (root) shows the class count, 10000 shows nothing, and any other index shows the fields
        /// of its DevicesTxt line. Each property becomes one DeviceValues row, and multi-valued IDs
        /// carry their label only on the first row.
        /// </summary>
        public void FillListViaTreeView(string device_index)
        {
            _OutputCollection.Clear();

            // int.Parse throws on a non-numeric index; the callers pass MeinIndex.ToString().
            if (int.Parse(device_index) < 0)
            {
                return;
            }

            if (device_index == "0")
            {
                int tempClasses = gl_DevicesClassesCounter;
                DeviceValues dv20 = new DeviceValues { Name = gls("Anzahl Geräteklassen"), Wert = tempClasses.ToString() };
                _OutputCollection.Add(dv20);
                return;
            }

            if (device_index == "10000")
            {
                return;
            }

            string completeline = GetCompleteLine(device_index);

            // Field positions follow the order written by WMI_Query.
            string[] tempstring = completeline.Split(new string[] { "||" }, StringSplitOptions.None);

            DeviceValues dv10 = new DeviceValues { Name = gls("Gerätebeschreibung"), Wert = tempstring[8]};
            _OutputCollection.Add(dv10);

            // Example: "ID_A     ID_B" gives two rows, ("Hardware-IDs", "ID_A") and ("", "ID_B").
            // An empty field still yields one row with an empty value.
            string[] Hardware_IDs = tempstring[9].Split(new string[] { "     " }, StringSplitOptions.None);

            int myi = 0;
            string tempanzeige = "";
            foreach (string check_string in Hardware_IDs)
            {
                if (myi == 0)
                {
                    tempanzeige = gls("Hardware-IDs");
                }
                else
                {
                    tempanzeige = "";
                }

                DeviceValues dv = new DeviceValues { Name = tempanzeige, Wert = check_string };
                _OutputCollection.Add(dv);
                myi++;
            }

            string[] Compatible_IDs = tempstring[10].Split(new string[] { "     " }, StringSplitOptions.None);

            myi = 0;
            tempanzeige = "";
            foreach (string check_string in Compatible_IDs)
            {
                if (myi == 0)
                {
                    tempanzeige = gls("Kompatible IDs");
                }
                else
                {
                    tempanzeige = "";
                }
                DeviceValues dv = new DeviceValues { Name = tempanzeige, Wert = check_string };
                _OutputCollection.Add(dv);
                myi++;
            }

            // The remaining rows use fields 7 Service, 4 ClassGuid, 6 Manufacturer, 11 Status, 0
            // error code, 2 Name and 5 PNPDeviceID, in that order.
            DeviceValues dv1 = new DeviceValues { Name = gls("Dienst"), Wert = tempstring[7] };
            _OutputCollection.Add(dv1);

            DeviceValues dv2 = new DeviceValues { Name = gls("Geräteklasse-GUID"), Wert = tempstring[4] };
            _OutputCollection.Add(dv2);

            DeviceValues dv9 = new DeviceValues { Name = gls("Hersteller"), Wert = tempstring[6] };
            _OutputCollection.Add(dv9);

            DeviceValues dv5 = new DeviceValues { Name = gls("Installationsstatus"), Wert = tempstring[11] };
            _OutputCollection.Add(dv5);

            DeviceValues dv6 = new DeviceValues { Name = gls("Error-Code"), Wert = tempstring[0] };
            _OutputCollection.Add(dv6);

            DeviceValues dv7 = new DeviceValues { Name = gls("Anzeigename"), Wert = tempstring[2] };
            _OutputCollection.Add(dv7);

            DeviceValues dv8 = new DeviceValues { Name = gls("Geräteinstanzpfad"), Wert = tempstring[5] };
            _OutputCollection.Add(dv8);

            // The driver version is looked up by PNPDeviceID (field 5) in the file written by
            // GetDriverVersion. It stays empty while that thread has not written the file yet.
            DeviceValues dv11 = new DeviceValues { Name = gls("Treiberversion"), Wert = GetDriverVersionForDevice(tempstring[5]) };
            _OutputCollection.Add(dv11);

            // Kept for the copy-instance-path button.
            gl_geraeteinstanzpfad = tempstring[5];


            // Vendor and product names from vendors.txt. The row is added only when something was
            // found.
            string tempstringvendordetails = GetVendorDetails(tempstring[5]);
            if (tempstringvendordetails.Trim() != "")
            {
                DeviceValues dv12 = new DeviceValues { Name = gls("Details"), Wert = tempstringvendordetails };
                _OutputCollection.Add(dv12);
            }
        }

        /// <summary>
        /// Opens the value dialog for the selected row, except for double-clicks in the top 22
        /// pixels (the header area) or on a thumb, repeat button, column header or scroll viewer.
        /// That way resizing columns or scrolling does not open it.
        /// </summary>
        private void ListViewComputers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Point p14 = e.GetPosition(ListViewComputers);
            System.Windows.Point p15 = this.PointToScreen(p14);
            double x = p15.X;
            if (p14.Y < 22)
            {
                return;
            }

            string typname = e.MouseDevice.DirectlyOver.GetType().ToString();
            if (typname == "System.Windows.Controls.Primitives.Thumb")
            {
                return;
            }

            if (typname == "System.Windows.Controls.Primitives.RepeatButton")
            {
                return;
            }

            if (typname == "System.Windows.Controls.GridViewColumnHeader")
            {
                return;
            }

            if (typname == "System.Windows.Controls.ScrollViewer")
            {
                return;
            }

            ShowProperties();
        }

        /// <summary>
        /// Shows the Name and Wert of the selected row in a dialog with the value preselected. With
        /// several rows selected, the last one enumerated is shown; with none, both fields stay
        /// empty.
        /// </summary>
        private void ShowProperties()
        {
            string Wert = "";
            string MyProperty = "";

            foreach (DeviceValues dv in ListViewComputers.SelectedItems)
            {
                MyProperty = dv.Name;
                Wert = dv.Wert;
            }

            ShowValueDlgBox ShowValueWindow = new ShowValueDlgBox();
            ShowValueWindow.TextBoxProperty.Text = MyProperty;
            ShowValueWindow.TextBoxShow.Text = Wert;
            ShowValueWindow.Title = gls("Eigenschaften");
            ShowValueWindow.ButtonCancel.Content = gls("Abbrechen");

            ShowValueWindow.TextBoxShow.Focus();
            ShowValueWindow.TextBoxShow.SelectAll();

            ShowValueWindow.ShowDialog();

            if (ShowValueWindow.DialogResult.HasValue)
            {
                if (ShowValueWindow.DialogResult.Value == true)
                {
                }
            }

        }
        /// <summary>
        /// True only when both files under localappdata can be read and have identical text. Any
        /// IOException, including a missing file, gives false.
        /// </summary>
        private bool FilesAreEqual(string file1, string file2)
        {
            bool returnvalue = false;
            string contents2 = "";
            try
            {
                string contents1 = File.ReadAllText(localappdata + "\\" + file1, Encoding.Default);
                contents2 = File.ReadAllText(localappdata + "\\" + file2, Encoding.Default);
                if (contents1 == contents2)
                {
                    returnvalue = true;
                }
            }
            catch (IOException)
            {
                return false;
            }
            return returnvalue;
        }

        /// <summary>
        /// True when every character is a letter, digit, '-', '.', '_' or ':'; a null or empty name
        /// also returns true. Callers use it before putting a host name on a cmd.exe command line,
        /// where characters such as '&amp;' or spaces would change the command.
        /// </summary>
        private bool IsSafeHostname(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }

            foreach (char c in name)
            {
                if (!(char.IsLetterOrDigit(c) || c == '-' || c == '.' || c == '_' || c == ':'))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the value holds neither a double quote nor a percent sign; null or empty
        /// returns true. Such values are placed inside double quotes on a cmd.exe line, where a
        /// quote would end the quoting and '%' would start a variable reference.
        /// </summary>
        private bool IsSafeQuotedArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            return value.IndexOf('"') < 0 && value.IndexOf('%') < 0;
        }

        /// <summary>
        /// Enables a device by running endis with the verb enable, either locally or through psexec
        /// on the remote host. The process is started but not awaited, so the result only appears
        /// with a later query.
        /// </summary>
        private void ActivateDevice(string GeraeteInstanzPfad)
        {
            // The 32-bit tool is chosen only when the scanned machine reported x86. Any other
            // value, empty included, uses the 64-bit one.
            string endis_filename = "endis64.exe";
            if (gl_Architecture == "x86")
            {
                endis_filename = "endis32.exe";
            }

            // Both tools must sit next to this executable, and psexec is only needed for remote
            // hosts. A missing tool shows a dialog instead.
            if (EndisExists(endis_filename) == false)
            {
                DisplayEndisNotify(endis_filename);
                return;
            }

            if (gl_WeAreLocal == false)
            {
                if (PsexecExists() == false)
                {
                    DisplayPsexecNotify();
                    return;
                }
            }

            // Values that fail these checks end the call silently.
            if (IsSafeQuotedArgument(GeraeteInstanzPfad) == false || (gl_WeAreLocal == false && IsSafeHostname(hostname) == false))
            {
                return;
            }

            Process thisProc = Process.GetCurrentProcess();

            string argumente = "";
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            process.StartInfo = startInfo;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.FileName = "cmd.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Normal;

            // Example local command: /c ("C:\Tools\endis64.exe" enable "USB\VID_1234&PID_5678\X").
            // The quotes keep the '&' characters of instance paths literal for cmd.
            argumente = "/c (" + "\"" + owndir + "\\" + endis_filename + "\"" + " enable " + "\"" + GeraeteInstanzPfad + "\"" + ")";

            if (gl_WeAreLocal == false)
            {
                startInfo.FileName = "cmd.exe";
                // For a remote host, psexec runs the same tool on \\host. -s runs it under the
                // system account and -c copies the endis executable there first, which is why it
                // only has to exist locally. /accepteula suppresses the license prompt.
                argumente = "/c (" + "\"" + owndir + "\\psexec.exe\"" + " /accepteula -s -c" + " \\\\" + hostname + " " + "\"" + owndir + "\\" + endis_filename + "\"" + " enable " + "\"" + GeraeteInstanzPfad + "\"" + ")";
            }

            startInfo.Arguments = argumente;
            process.Start();
            process.Close();
        }

        /// <summary>
        /// Counterpart of ActivateDevice with the verb disable. It is called directly after the
        /// confirmation dialog, and it clears the property list once the tool checks have passed.
        /// </summary>
        private void DeactivateDevice(string GeraeteInstanzPfad)
        {
            string endis_filename = ("endis64.exe");
            if (gl_Architecture == "x86")
            {
                endis_filename = "endis32.exe";
            }

            if (EndisExists(endis_filename) == false)
            {
                DisplayEndisNotify(endis_filename);
                return;
            }

            if (gl_WeAreLocal == false)
            {
                if (PsexecExists() == false)
                {
                    DisplayPsexecNotify();
                    return;
                }
            }

            _OutputCollection.Clear();

            if (IsSafeQuotedArgument(GeraeteInstanzPfad) == false || (gl_WeAreLocal == false && IsSafeHostname(hostname) == false))
            {
                return;
            }

            Process thisProc = Process.GetCurrentProcess();

            string argumente = "";
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            process.StartInfo = startInfo;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.FileName = "cmd.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Normal;

            argumente = "/c (" + "\"" + owndir + "\\" + endis_filename + "\"" + " disable " + "\"" + GeraeteInstanzPfad + "\"" + ")";

            if (gl_WeAreLocal == false)
            {
                startInfo.FileName = "cmd.exe";
                argumente = "/c (" + "\"" + owndir + "\\psexec.exe\"" + " /accepteula -s -c" + " \\\\" + hostname + " " + "\"" + owndir + "\\" + endis_filename + "\"" + " disable " + "\"" + GeraeteInstanzPfad + "\"" + ")";
            }

            startInfo.Arguments = argumente;
            process.Start();
            process.Close();

        }

        /// <summary>
        /// Start of a splitter drag: the cursor changes and the screen X is remembered.
        /// Window_MouseUp does the resizing.
        /// </summary>
        private void ImageChangeBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            gl_ChangeBorderDown = true;
            this.Cursor = Cursors.SizeWE;
            System.Windows.Point p15 = e.GetPosition(this);
            System.Windows.Point screenPoint = this.PointToScreen(p15);
            OldX = screenPoint.X;
        }

        private void ImageChangeBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Ends a splitter drag by moving the column border by the mouse's screen-X distance. The
        /// distance is widened by 3 pixels in its direction and halved when the window is
        /// maximized. The left column is kept at 320 or more, and the window's minimum width
        /// becomes the left width plus 100, but never below 500. Example: start at 400, release at
        /// 450, normal window, left width 500 gives a distance of 53, a left width of 553, the
        /// right column width−553 and MinWidth 653.
        /// </summary>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (gl_ChangeBorderDown == true)
                {
                    this.Cursor = Cursors.Arrow;
                    System.Windows.Point p15 = e.GetPosition(this);
                    Point screenPoint = this.PointToScreen(p15);

                    double xdiff = -OldX + screenPoint.X;
                    if (xdiff < 0)
                    {
                        xdiff = xdiff - 3;
                    }

                    if (xdiff > 0)
                    {
                        xdiff = xdiff + 3;
                    }

                    if (this.WindowState == WindowState.Maximized)
                    {
                        xdiff = xdiff / 2;
                    }

                    xBorder = ColumnDefinitionLinks.Width.Value;
                    xBorder = xBorder + xdiff;
                    if (xBorder < 320)
                    {
                        xBorder = 320;
                    }
                    ColumnDefinitionLinks.Width = new GridLength(xBorder, GridUnitType.Star);
                    double newWidth = this.Width;
                    // The right column gets the rest of the window width as its star share.
                    ColumnDefinitionRechts.Width = new GridLength(newWidth - xBorder, GridUnitType.Star);
                    this.MinWidth = xBorder + 100;
                    if (this.MinWidth < 500)
                    {
                        this.MinWidth = 500;
                    }

                }

                gl_ChangeBorderDown = false;
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception)
            {
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point p15 = e.GetPosition(this);
            System.Windows.Point screenPoint = this.PointToScreen(p15);
        }

        /// <summary>
        /// After a resize the right column is recomputed as window width minus the left width, and
        /// a left width below 200 is raised to 200.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            xBorder = ColumnDefinitionLinks.Width.Value;
            if (xBorder < 200)
            {
                xBorder = 200;
            }

            ColumnDefinitionLinks.Width = new GridLength(xBorder, GridUnitType.Star);
            double newWidth = this.Width;
            ColumnDefinitionRechts.Width = new GridLength(newWidth - xBorder, GridUnitType.Star);

        }

        private void ImageChangeBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.SizeWE;
        }

        private void ImageChangeBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            if (gl_ChangeBorderDown == false)
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Sorts a header file by category (field 1) and then by device name (field 2) with default
        /// string ordering. The first five fields of each line are written to
        /// devices{MyInstance}-sorted-{hostname}.dat in the same folder. Empty lines are dropped,
        /// and read or write errors are ignored, which leaves any earlier sorted file in place.
        /// </summary>
        private void SortDevices(string DevicesDatPath)
        {
            // Gerätegruppen lesen
            List<string[]> UnsortedList = new List<string[]>();

            List<string> SortedList = new List<string>();
            string filename = "devices" + MyInstance + "-sorted-" + hostname + ".dat";
            string direction = "asc";
            // The output folder comes from the input path's last backslash, or else its last
            // slash. Without either, the name is relative to the current directory.
            int i = DevicesDatPath.LastIndexOf('\\');

            if (i < 0)
            {
                i = DevicesDatPath.LastIndexOf('/');
            }

            if (i >= 0)
            {
                filename = DevicesDatPath.Substring(0, i + 1) + "devices" + MyInstance + "-sorted-" + hostname + ".dat";
            }


            try
            {
                using (var sr = new StreamReader(DevicesDatPath, Encoding.Default))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                            UnsortedList.Add(line.Split(new string[] { "||" }, StringSplitOptions.None));
                    }

                    sr.Close();
                }
            }
            catch (Exception)
            {
            }


            if (direction.ToLower() == "asc")
            {
                // Example: "h||Monitore||B", "h||Laufwerke||Z" and "h||Monitore||A" come out as
                // Laufwerke Z, Monitore A, Monitore B. ElementAtOrDefault yields null for missing
                // fields instead of throwing, so short lines sort first and are written with empty
                // fields.
                UnsortedList = UnsortedList.OrderBy(p => p.ElementAtOrDefault(1)).ThenBy(p => p.ElementAtOrDefault(2)).ToList();
            }
            //desc
            else
            {
                if (direction.ToLower() == "desc")
                {
                    UnsortedList = UnsortedList.OrderByDescending(p => p.ElementAtOrDefault(1)).ThenBy(p => p.ElementAtOrDefault(2)).ToList();
                }
            }

            foreach (string[] part in UnsortedList)
            {
                // Only the five header fields are kept, matching the header-line layout.
                SortedList.Add(part.ElementAtOrDefault(0) + "||" + part.ElementAtOrDefault(1) + "||" + part.ElementAtOrDefault(2) + "||" + part.ElementAtOrDefault(3) + "||" + part.ElementAtOrDefault(4));
            }


            try
            {
                // The sorted file is overwritten every time.
                using (StreamWriter sw = new StreamWriter(filename, false, Encoding.Default))
                {
                    foreach (string line in SortedList)
                    {
                        sw.WriteLine(line);
                    }
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs a program without a window and optionally waits for it to exit. Close only releases
        /// the Process object; it does not stop the program.
        /// </summary>
        public void StartProcess(string befehl, string argumente, bool wait)
        {
            // Process stellt einen Prozess dar
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            process.StartInfo = startInfo;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.FileName = befehl;
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.Arguments = argumente;
            process.Start();

            if (wait == true)
            {
                process.WaitForExit();
            }

            process.Close();
        }

        /// <summary>
        /// Uniform integer in [min, max). max is exclusive, so (10000, 100000) always gives five
        /// digits.
        /// </summary>
        private int RandomNumber(int min, int max)
        {
            Random random = new Random();
            return random.Next(min, max);
        }



        private void MenuItemBeenden_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        private void MenuItemRefresh_Click(object sender, RoutedEventArgs e)
        {
            StartQueryByUser();
        }

        /// <summary>
        /// Flips whether hidden devices are shown and rebuilds the view from the current files. No
        /// new query is started.
        /// </summary>
        private void MenuItemShowHidden_Click(object sender, RoutedEventArgs e)
        {
            _OutputCollection.Clear();

            if (gl_ShowHiddenDevices == true)
            {
                gl_ShowHiddenDevices = false;
            }
            else
            {
                gl_ShowHiddenDevices = true;
            }
            RefreshDevices();
        }

        /// <summary>
        /// Copies the value of the selected row, or of the last one when several are selected, to
        /// the clipboard.
        /// </summary>
        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            string Wert = "";
            string MyProperty = "";

            foreach (DeviceValues dv in ListViewComputers.SelectedItems)
            {
                MyProperty = dv.Name;
                Wert = dv.Wert;
            }

            put_in_clipboard(Wert);
        }

        /// <summary>
        /// Puts text on the clipboard and swallows an exception from a busy clipboard. With a bound
        /// of 1 the loop makes a single attempt, and the sleep only follows a failed one.
        /// </summary>
        private void put_in_clipboard(string text)
        {
            for (var intI = 0; intI < 1; intI++)
            {
                try
                {
                    System.Windows.Clipboard.SetDataObject(text);
                    break;
                }
                catch (Exception)
                {
                }

                System.Threading.Thread.Sleep(10);
            }
        }

        private void CheckIfLocal()
        {
            gl_WeAreLocal = false;

            if (hostname.ToLower() == own_hostname.ToLower())
            {
                gl_WeAreLocal = true;
            }

            if (hostname == "127.0.0.1")
            {
                gl_WeAreLocal = true;
            }

            if (hostname == "localhost")
            {
                gl_WeAreLocal = true;
            }
        }

        /// <summary>
        /// Takes the view mode from the menu check mark, applies it and saves it to the INI at
        /// once.
        /// </summary>
        private void MenuItemExtended_Click(object sender, RoutedEventArgs e)
        {
            if (MenuItemExtended.IsChecked == false)
            {
                gl_AvancedView = false;
            }
            else
            {
                gl_AvancedView = true;
            }

            SetView();

            SaveIni("DeviceTool.ini");

        }

        /// <summary>
        /// Lays out the two view modes. The simple view hides the computer box, the start button
        /// and the filter, and moves the tree and list up (top margin 27 instead of 53). In the
        /// simple view a filter status label appears while a filter is active, and clicking it
        /// returns to the advanced view.
        /// </summary>
        private void SetView()
        {
            if (gl_AvancedView == false)
            {
                TreeViewGroups.Margin = new Thickness(10.0, 27, 0.0, 10.0);
                ListViewComputers.Margin = new Thickness(0.0, 27, 10.0, 10.0);
                ComboBoxComputer.Visibility = Visibility.Hidden;
                ButtonStart.Visibility = Visibility.Hidden;
                MenuItemExtended.IsChecked = false;

                LabelPleaseWait.Margin = new Thickness(10, 44, 0, 0);
                LabelSwitchingLanguage.Margin = new Thickness(10, 44, 0, 0);

                RectangleFilter.Visibility = Visibility.Hidden;
                TextBoxFilter.Visibility = Visibility.Hidden;

                if (gl_FilteringIsOn == true)
                {
                    LabelFilterStatus.Visibility = Visibility.Visible;
                }
                else
                {
                    LabelFilterStatus.Visibility = Visibility.Hidden;
                }


            }
            else
            {
                TreeViewGroups.Margin = new Thickness(10.0, 53, 0.0, 10.0);
                ListViewComputers.Margin = new Thickness(0.0, 53, 10.0, 10.0);
                ComboBoxComputer.Visibility = Visibility.Visible;
                ButtonStart.Visibility = Visibility.Visible;
                MenuItemExtended.IsChecked = true;

                LabelPleaseWait.Margin = new Thickness(10, 70, 0, 0);
                LabelSwitchingLanguage.Margin = new Thickness(10, 70, 0, 0);

                RectangleFilter.Visibility = Visibility.Visible;
                TextBoxFilter.Visibility = Visibility.Visible;

                LabelFilterStatus.Visibility = Visibility.Hidden;
            }
        }

        private void MenuItemConnect_Click(object sender, RoutedEventArgs e)
        {
            ConnectRemote();
        }

        /// <summary>
        /// Language dialog. The entries and the comparisons below both use gls in the current
        /// language, so the chosen entry is recognised before the switch. A language is re-applied
        /// only when it changes, and the INI is saved on OK either way.
        /// </summary>
        private void MenuItemLanguage_Click(object sender, RoutedEventArgs e)
        {
            DeviceTool_Language_Old = DeviceTool_Language;

            LanguageDlgBox LanguageBox = new LanguageDlgBox();

            LanguageBox.Title = gls("Sprache ändern");
            LanguageBox.LabelText1.Content = gls("Wählen Sie eine Sprache aus:");
            LanguageBox.CheckBoxDefault.Content = gls("Als Standard speichern");
            LanguageBox.ButtonOK.Content = gls("OK");
            LanguageBox.ButtonCancel.Content = gls("Abbrechen");

            LanguageBox.ListBoxLanguage.Items.Add(gls("Englisch"));
            LanguageBox.ListBoxLanguage.Items.Add(gls("Deutsch"));
            LanguageBox.ListBoxLanguage.SelectedIndex = 1;

            if (DeviceTool_Language == "english")
            {
                LanguageBox.ListBoxLanguage.SelectedIndex = 0;
            }

            LanguageBox.ListBoxLanguage.Focus();

            LanguageBox.ShowDialog();
            if (LanguageBox.DialogResult.HasValue)
            {
                if (LanguageBox.DialogResult.Value == true)
                {
                    _OutputCollection.Clear();

                    // The list shows "Englisch" and "Deutsch" through gls, so in English mode it
                    // compares against "English" and "German".
                    if (LanguageBox.ListBoxLanguage.SelectedItem.ToString() == gls("Englisch"))
                    {
                        DeviceTool_Language = "english";
                        if (DeviceTool_Language != DeviceTool_Language_Old)
                        {
                            SwitchToLanguage();

                        }
                    }

                    if (LanguageBox.ListBoxLanguage.SelectedItem.ToString() == gls("Deutsch"))
                    {
                        DeviceTool_Language = "german";
                        if (DeviceTool_Language != DeviceTool_Language_Old)
                        {
                            SwitchToLanguage();

                        }
                    }

                    // The checkbox decides whether SaveIni stores the language or "default".
                    if (LanguageBox.CheckBoxDefault.IsChecked == true)
                    {
                        gl_SaveDefaultLanguage = true;
                    }
                    else
                    {
                        gl_SaveDefaultLanguage = false;
                    }

                    SaveIni("DeviceTool.ini");
                }
            }
        }

        /// <summary>
        /// Reads key=value lines from the INI in localappdata. GetLine matches keys without regard
        /// to case, the last occurrence of a key wins, and unknown keys are ignored.
        /// </summary>
        private void ReadIni(string IniName)
        {
            string line;

            // Defaults for keys missing from the file: position 100/100, size 634×800, and a star
            // width of 300 for each column.
            string zLanguage = "default";
            string zAdvancedView = "";
            string zLeft = "100";
            string zTop = "100";
            string zHeight = "634";
            string zWidth = "800";
            string zState = "";
            string zColumnDefinitionLeft = "";
            int zColumnDefinitionLeft_int = 300;
            string zColumnDefinitionRight = "";
            int zColumnDefinitionRight_int = 300;
            string zGridViewColumnProperty = "";
            string zGridViewColumnValue = "";


            try
            {
                StreamReader file = new StreamReader(localappdata + "\\" + IniName, Encoding.Default);

                while (file.Peek() != -1)
                {
                    line = file.ReadLine();

                    if (line.Trim() == "")
                    {
                        continue;
                    }

                    zLanguage = GetLine(line, "language", zLanguage);
                    zAdvancedView = GetLine(line, "advancedview", zAdvancedView);
                    zLeft = GetLine(line, "left", zLeft);
                    zTop = GetLine(line, "top", zTop);
                    zHeight = GetLine(line, "height", zHeight);
                    zWidth = GetLine(line, "width", zWidth);
                    zState = GetLine(line, "state", zState);
                    zColumnDefinitionLeft = GetLine(line, "columndefinitionleft", zColumnDefinitionLeft);
                    zColumnDefinitionRight = GetLine(line, "columndefinitionright", zColumnDefinitionRight);
                    zGridViewColumnProperty = GetLine(line, "gridviewcolumnproperty", zGridViewColumnProperty);
                    zGridViewColumnValue = GetLine(line, "gridviewcolumnvalue", zGridViewColumnValue);
                }

                file.Close();

                // Everything is applied in order inside one try, so a missing file or an
                // unparsable value skips all that follows. A missing list-column width, for
                // example, leaves the window geometry and grid columns already set. These numbers
                // parse with the current culture; the grid-column numbers below parse with the
                // invariant culture.
                Left = double.Parse(zLeft);
                Top = double.Parse(zTop);
                this.Height = double.Parse(zHeight);
                this.Width = double.Parse(zWidth);

                // Any other state text leaves WindowState unchanged.
                if (zState.ToLower() == "normal")
                {
                    WindowState = WindowState.Normal;
                }

                if (zState.ToLower() == "maximized")
                {
                    WindowState = WindowState.Maximized;
                }

                // Star widths are stored like "300*". The trailing star is stripped and the number
                // truncated to an int; a value without a star keeps the default 300.
                if (zColumnDefinitionLeft.EndsWith("*"))
                {
                    zColumnDefinitionLeft_int = (int)double.Parse(zColumnDefinitionLeft.Substring(0, zColumnDefinitionLeft.Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                }

                ColumnDefinitionLinks.Width = new GridLength(zColumnDefinitionLeft_int, GridUnitType.Star);

                if (zColumnDefinitionRight.EndsWith("*"))
                {
                    zColumnDefinitionRight_int = (int)double.Parse(zColumnDefinitionRight.Substring(0, zColumnDefinitionRight.Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                }

                ColumnDefinitionRechts.Width = new GridLength(zColumnDefinitionRight_int, GridUnitType.Star);

                GridViewColumnProperty.Width = double.Parse(zGridViewColumnProperty);
                GridViewColumnValue.Width = double.Parse(zGridViewColumnValue);


            }
            catch (Exception)
            {
            }

            // Language and view are applied even when the file could not be read, in which case
            // the language stays "default".
            DeviceTool_Language = zLanguage;
            if (zAdvancedView.ToLower() == "true")
            {
                gl_AvancedView = true;
            }
            if (zAdvancedView.ToLower() == "false")
            {
                gl_AvancedView = false;
            }

        }

        /// <summary>
        /// Writes every setting as a key=value line in the format ReadIni expects. The language is
        /// stored only when the user chose to save it as default. Write failures are ignored.
        /// </summary>
        private void SaveIni(string IniFile)
        {
            // Save data to Ini file


            try
            {
                StreamWriter file = new StreamWriter(localappdata + "\\" + IniFile, false, Encoding.Default);

                // "default" makes the next start pick the OS language again.
                string tempLanguage = "default";

                if (gl_SaveDefaultLanguage == true)
                {
                    tempLanguage = DeviceTool_Language;
                }

                file.WriteLine("Language=" + tempLanguage);
                file.WriteLine("AdvancedView=" + gl_AvancedView.ToString());
                file.WriteLine("Left=" + Left.ToString());
                file.WriteLine("Top=" + Top.ToString());
                file.WriteLine("Height=" + Height.ToString());
                file.WriteLine("Width=" + Width.ToString());
                file.WriteLine("State=" + WindowState.ToString());
                // Star widths come out of GridLength.ToString with a trailing '*', which ReadIni
                // strips.
                file.WriteLine("ColumnDefinitionLeft=" + ColumnDefinitionLinks.Width.ToString());
                file.WriteLine("ColumnDefinitionRight=" + ColumnDefinitionRechts.Width.ToString());
                file.WriteLine("State=" + WindowState.ToString());
                file.WriteLine("GridViewColumnProperty=" + GridViewColumnProperty.Width.ToString());
                file.WriteLine("GridViewColumnValue=" + GridViewColumnValue.Width.ToString());

                file.Close();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Returns the text after the first '=' when the part before it, trimmed, equals value1
        /// ignoring case; otherwise it returns oldvalue. The value is not trimmed, and a line
        /// starting with '=' never matches. Example: " Width=1024" with "width" gives "1024".
        /// </summary>
        private string GetLine(string line1, string value1, string oldvalue)
        {
            string returnvalue = oldvalue;

            int i = line1.IndexOf("=");
            if (i > 0)
            {
                if (line1.Substring(0, i).Trim().ToLower() == value1.ToLower())
                {
                    returnvalue = line1.Substring(i + 1);
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Picks german when the InstallLanguage value under the Nls\Language registry key is
        /// "0407", otherwise english.
        /// </summary>
        private void GetOsDefaultLanguage()
        {
            var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Nls\Language");

            if (key.GetValue("InstallLanguage").ToString() == "0407")
            {
                DeviceTool_Language = "german";
            }
            else
            {
                DeviceTool_Language = "english";
            }
        }

        /// <summary>
        /// Hides the OS text and the timing labels while a scan is in progress.
        /// </summary>
        public void HideLabels()
        {
            TextBoxOs.Visibility = Visibility.Hidden;
            LabelTextSeconds.Visibility = Visibility.Hidden;
            LabelTime.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Shows the OS and time labels unless the time label reads "0".
        /// </summary>
        public void ShowLabels()
        {
            if (LabelTime.Content.ToString() != "0")
            {
                TextBoxOs.Visibility = Visibility.Visible;
                LabelTextSeconds.Visibility = Visibility.Visible;
                LabelTime.Visibility = Visibility.Visible;
            }

        }

        private void ComboBoxComputer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                StartQueryByUser();
            }
        }

        /// <summary>
        /// Only the program folder is checked, not the PATH.
        /// </summary>
        private bool PsexecExists()
        {
            if (File.Exists(owndir + "\\" + "psexec.exe") == true)
            {
                return true;
            }
            return false;
        }

        private bool EndisExists(string file1)
        {
            if (File.Exists(owndir + "\\" + file1) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tells the user where psexec.exe is expected. The dialog result is not used.
        /// </summary>
        private void DisplayPsexecNotify()
        {
            PsexecMissingDlgBox PsexecNotify = new PsexecMissingDlgBox();
            PsexecNotify.TextBoxMessage1.Text = gls("Um auf entfernten Computern Geräte ein- und auszuschalten, benötigt DeviceTool die Datei psexec.exe im Verzeichnis ") + owndir;
            PsexecNotify.TextBoxMessage2.Text = gls("psexec.exe kann kostenlos bei Microsoft heruntergeladen werden:");
            PsexecNotify.ButtonOK.Content = gls("OK");

            PsexecNotify.ShowDialog();

            if (PsexecNotify.DialogResult.HasValue)
            {
                if (PsexecNotify.DialogResult.Value == true)
                {
                }
            }
        }

        /// <summary>
        /// Names the missing endis file and the folder it has to be copied to. The dialog result is
        /// not used.
        /// </summary>
        private void DisplayEndisNotify(string file1)
        {
            EndisMissingDlgBox EndisNotify = new EndisMissingDlgBox();
            EndisNotify.TextBoxMessage1.Text = gls("Die Datei ") + file1 + gls(" wurde nicht gefunden. Bitte kopieren Sie die fehlende Datei ins Verzeichnis ") + Environment.NewLine + Environment.NewLine + owndir;
            EndisNotify.ButtonOK.Content = gls("OK");

            EndisNotify.ShowDialog();

            if (EndisNotify.DialogResult.HasValue)
            {
                if (EndisNotify.DialogResult.Value == true)
                {
                }
            }
        }

        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role. Under
        /// User Account Control a process that is not elevated normally gets false.
        /// </summary>
        public static bool IsAdministrator()
        {
            return (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Refreshes gl_IsAdministrator and paints the administrator indicator. It runs on every
        /// language switch, so the tooltips are translated too.
        /// </summary>
        private void SetAdminLabel()
        {
            gl_IsAdministrator = IsAdministrator();
            if (gl_IsAdministrator == true)
            {
                RectangleAdmin.Fill = Brushes.LightGreen;
                LabelTextAdmin.ToolTip = gls("Sie sind als Administrator angemeldet");
                RectangleAdmin.ToolTip = gls("Sie sind als Administrator angemeldet");
            }
            else
            {
                RectangleAdmin.Fill = Brushes.White;
                LabelTextAdmin.Foreground = Brushes.LightGray;
                LabelTextAdmin.ToolTip = gls("Sie sind nicht als Administrator angemeldet");
                RectangleAdmin.ToolTip = gls("Sie sind nicht als Administrator angemeldet");
            }
        }

        /// <summary>
        /// Aborts the worker threads that are still running and saves the INI on close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Thread5SecTimer != null && Thread5SecTimer.ThreadState == System.Threading.ThreadState.Running)
            {
                Thread5SecTimer.Abort();
            }

            if (ThreadQueryByUser != null && ThreadQueryByUser.ThreadState == System.Threading.ThreadState.Running)
            {
                ThreadQueryByUser.Abort();
            }

            if (ThreadGetDriverVersion != null && ThreadGetDriverVersion.ThreadState == System.Threading.ThreadState.Running)
            {
                ThreadGetDriverVersion.Abort();
            }

            SaveIni("DeviceTool.ini");
        }


        /// <summary>
        /// Re-applies every menu, header and label text through gls after DeviceTool_Language has
        /// changed. The view model is cleared first.
        /// </summary>
        private void SwitchToLanguage()
        {
            MainWindowVM.ClearAll();

            LabelSwitchingLanguage.Visibility = Visibility.Visible;

            LabelSwitchingLanguage.Content = "Switching language to '" + DeviceTool_Language + "'...";


            MenuItemDatei.Header = gls("_Datei");
            MenuItemLanguage.Header = gls("_Sprache ändern...");
            MenuItemBeenden.Header = gls("_Beenden");
            MenuItemAktion.Header = gls("Ak_tion");
            MenuItemConnect.Header = gls("_Verbindung mit anderem Computer herstellen...");
            MenuItemRefresh.Header = gls("_Aktualisieren                                                        F5");
            MenuItemView.Header = gls("_Ansicht");
            MenuItemExtended.Header = gls("_Erweiterte Ansicht");
            MenuItemShowHidden.Header = gls("_Ausgeblendete Geräte anzeigen");
            MenuItemDeviceManager.Header = gls("_Computerverwaltung öffnen");
            MenuItemAbout.Header = gls("_Über DeviceTool...");
            MenuItemMoreTools.Header = gls("_Weitere Tools...");

            GridViewColumnProperty.Header = gls("Eigenschaft");
            GridViewColumnValue.Header = gls("Wert");

            LabelPleaseWait.Content = gls("Geräteinformationen werden ermittelt...");
            LabelTextSeconds.Content = gls("Sek.");

            LabelFilter.ToolTip = gls("Filter für Geräteklassen. Mehrere Geräteklassen angeben mit dem Pipe-Zeichen |. Beispiel: netzwerk|usb");
            TextBoxFilter.ToolTip = gls("Filter für Geräteklassen. Mehrere Geräteklassen angeben mit dem Pipe-Zeichen |. Beispiel: netzwerk|usb");

            MenuItemCopy.Header = gls("Kopieren");
            MenuItemProperty.Header = gls("Eigenschaften");

            ImageX.ToolTip = gls("Filter löschen");

            LabelFilterStatus.Content = gls("Filter: AN");

            MenuItemHelpMe.Header = gls("Hilfe");

            ButtonGeraeteInstanzPfad.Content = gls("Geräteinstanzpfad kopieren");

            SetAdminLabel();
        }

        /// <summary>
        /// Translates a German UI string into English unless the language is german. A key must
        /// match exactly, including access-key underscores and spacing such as the trailing blank
        /// in "Bluetooth ". Unknown keys are returned unchanged, so a new German text stays
        /// untranslated until it is added here. Category labels exist both with and without the
        /// surrounding "||" because WMI_Query and CheckForDisabledDevices look up the delimited
        /// forms.
        /// </summary>
        public string gls(string ToTranslate)
        {
            string returnstring = ToTranslate;

            if (DeviceTool_Language == "german")
            {
                return ToTranslate;
            }

            if (ToTranslate == "_Datei")
            {
                returnstring = "_File";
                return returnstring;
            }

            if (ToTranslate == "_Sprache ändern...")
            {
                returnstring = "_Select language...";
                return returnstring;
            }

            if (ToTranslate == "_Beenden")
            {
                returnstring = "_Exit";
                return returnstring;
            }

            if (ToTranslate == "Ak_tion")
            {
                returnstring = "_Action";
                return returnstring;
            }

            if (ToTranslate == "_Verbindung mit anderem Computer herstellen...")
            {
                returnstring = "_Connect to another computer...";
                return returnstring;
            }

            // The menu text and the context-menu text differ only by the leading underscore, so
            // each needs its own entry.
            if (ToTranslate == "Verbindung mit anderem Computer herstellen...")
            {
                returnstring = "Connect to another computer...";
                return returnstring;
            }

            // The padding spaces place the F5 hint in the menu, and the English text uses fewer
            // spaces.
            if (ToTranslate == "_Aktualisieren                                                        F5")
            {
                returnstring = "_Refresh                                        F5";
                return returnstring;
            }

            if (ToTranslate == "_Ansicht")
            {
                returnstring = "_View";
                return returnstring;
            }

            if (ToTranslate == "_Erweiterte Ansicht")
            {
                returnstring = "_Advanced view";
                return returnstring;
            }

            if (ToTranslate == "_Ausgeblendete Geräte anzeigen")
            {
                returnstring = "_Show hidden devices";
                return returnstring;
            }

            // Each category needs both forms. A missing "||" form leaves header lines and
            // CheckForDisabledDevices with the German label in English mode.
            if (ToTranslate == "||USB-Controller||")
            {
                returnstring = "||Universal Serial Bus controllers||";
                return returnstring;
            }

            if (ToTranslate == "USB-Controller")
            {
                returnstring = "Universal Serial Bus controllers";
                return returnstring;
            }

            if (ToTranslate == "||Netzwerkadapter||")
            {
                returnstring = "||Network adapters||";
                return returnstring;
            }

            if (ToTranslate == "Netzwerkadapter")
            {
                returnstring = "Network adapters";
                return returnstring;
            }

            if (ToTranslate == "||Tragbare Geräte||")
            {
                returnstring = "||Portable Devices||";
                return returnstring;
            }

            if (ToTranslate == "Tragbare Geräte")
            {
                returnstring = "Portable Devices";
                return returnstring;
            }

            if (ToTranslate == "Sprache ändern")
            {
                returnstring = "Select language";
                return returnstring;
            }

            if (ToTranslate == "Deutsch")
            {
                returnstring = "German";
                return returnstring;
            }

            if (ToTranslate == "Englisch")
            {
                returnstring = "English";
                return returnstring;
            }

            if (ToTranslate == "Wählen Sie eine Sprache aus:")
            {
                returnstring = "Select language:";
                return returnstring;
            }

            if (ToTranslate == "Als Standard speichern")
            {
                returnstring = "Save as default";
                return returnstring;
            }

            if (ToTranslate == "Abbrechen")
            {
                returnstring = "Cancel";
                return returnstring;
            }

            if (ToTranslate == "OK")
            {
                returnstring = "OK";
                return returnstring;
            }

            if (ToTranslate == "Eigenschaft")
            {
                returnstring = "Property";
                return returnstring;
            }

            if (ToTranslate == "Wert")
            {
                returnstring = "Value";
                return returnstring;
            }

            if (ToTranslate == "Wenn Sie dieses Gerät deaktivieren, funktioniert es nicht mehr. Soll das Gerät deaktiviert werden?")
            {
                returnstring = "Disabling this device will cause it to stop functioning. Do you really want to disable it?";
                return returnstring;
            }

            if (ToTranslate == "_Ja")
            {
                returnstring = "_Yes";
                return returnstring;
            }

            if (ToTranslate == "_Nein")
            {
                returnstring = "_No";
                return returnstring;
            }

            if (ToTranslate == "Computer auswählen")
            {
                returnstring = "Select Computer";
                return returnstring;
            }

            if (ToTranslate == "Wählen Sie den Computer aus, mit dem Sie sich verbinden möchten.")
            {
                returnstring = "Select the computer you want to manage.";
                return returnstring;
            }

            if (ToTranslate == "_Anderer Computer:")
            {
                returnstring = "_Another computer:";
                return returnstring;
            }

            if (ToTranslate == "_Lokaler Computer")
            {
                returnstring = "_Local computer";
                return returnstring;
            }

            if (ToTranslate == " Verbinden mit: ")
            {
                returnstring = " Connect to: ";
                return returnstring;
            }

            if (ToTranslate == "Deaktivieren")
            {
                returnstring = "Disable device";
                return returnstring;
            }

            if (ToTranslate == "Aktivieren")
            {
                returnstring = "Enable device";
                return returnstring;
            }

            if (ToTranslate == "Geräteinformationen werden ermittelt...")
            {
                returnstring = "Retrieving device information...";
                return returnstring;
            }

            if (ToTranslate == "Keine Verbindung - ")
            {
                returnstring = "No Connection - ";
                return returnstring;
            }

            if (ToTranslate == "Um auf entfernten Computern Geräte ein- und auszuschalten, benötigt DeviceTool die Datei psexec.exe im Verzeichnis ")
            {
                returnstring = "For enabling and disabling remote devices, DeviceTool requires psexec.exe in folder ";
                return returnstring;
            }

            if (ToTranslate == "psexec.exe kann kostenlos bei Microsoft heruntergeladen werden:")
            {
                returnstring = "You can download psexec.exe at:";
                return returnstring;
            }

            if (ToTranslate == "Anzahl Geräteklassen")
            {
                returnstring = "Number of device classes";
                return returnstring;
            }

            if (ToTranslate == "Die Datei ")
            {
                returnstring = "File ";
                return returnstring;
            }


            if (ToTranslate == " wurde nicht gefunden. Bitte kopieren Sie die fehlende Datei ins Verzeichnis ")
            {
                returnstring = " could not be found. Please copy the missing file to ";
                return returnstring;
            }


            if (ToTranslate == "Sie sind nicht als Administrator angemeldet")
            {
                returnstring = "You are not logged on as administrator";
                return returnstring;
            }

            if (ToTranslate == "Sie sind als Administrator angemeldet")
            {
                returnstring = "You are logged on as administrator";
                return returnstring;
            }

            if (ToTranslate == "Gerätebeschreibung")
            {
                returnstring = "Device description";
                return returnstring;
            }

            if (ToTranslate == "Hardware-IDs")
            {
                returnstring = "Hardware Ids";
                return returnstring;
            }

            if (ToTranslate == "Kompatible IDs")
            {
                returnstring = "Compatible Ids";
                return returnstring;
            }

            if (ToTranslate == "Dienst")
            {
                returnstring = "Service";
                return returnstring;
            }

            if (ToTranslate == "Geräteklasse-GUID")
            {
                returnstring = "Class Guid";
                return returnstring;
            }

            if (ToTranslate == "Hersteller")
            {
                returnstring = "Manufacturer";
                return returnstring;
            }

            if (ToTranslate == "Installationsstatus")
            {
                returnstring = "Install state";
                return returnstring;
            }

            if (ToTranslate == "Error-Code")
            {
                returnstring = "Error code";
                return returnstring;
            }

            if (ToTranslate == "Anzeigename")
            {
                returnstring = "Display name";
                return returnstring;
            }

            if (ToTranslate == "Geräteinstanzpfad")
            {
                returnstring = "Device instance path";
                return returnstring;
            }

            if (ToTranslate == "Treiberversion")
            {
                returnstring = "Driver version";
                return returnstring;
            }

            if (ToTranslate == "Sek.")
            {
                returnstring = "sec.";
                return returnstring;
            }

            if (ToTranslate == "Nach geänderter Hardware suchen")
            {
                returnstring = "Scan for hardware changes";
                return returnstring;
            }

            if (ToTranslate == "_Computerverwaltung öffnen")
            {
                returnstring = "_Open Device Manager";
                return returnstring;
            }

            if (ToTranslate == "Über DeviceTool")
            {
                returnstring = "About DeviceTool";
                return returnstring;
            }

            if (ToTranslate == "Lizenzbestimmungen")
            {
                returnstring = "Licensing";
                return returnstring;
            }

            if (ToTranslate == "_Über DeviceTool...")
            {
                returnstring = "_About DeviceTool...";
                return returnstring;
            }

            if (ToTranslate == "_Weitere Tools...")
            {
                returnstring = "_More Tools...";
                return returnstring;
            }

            if (ToTranslate == "Weitere Tools...")
            {
                returnstring = "More Tools...";
                return returnstring;
            }

            if (ToTranslate == "1. DeviceTool darf kostenlos verwendet werden. Sowohl privat als auch kommerziell.")
            {
                returnstring = "1. DeviceTool is free software. You are allowed to use it free of charge for private and commercial purposes.";
                return returnstring;
            }

            if (ToTranslate == "2. DeviceTool darf NICHT modifiziert werden.")
            {
                returnstring = "2. You are NOT allowed to modify DeviceTool.";
                return returnstring;
            }

            if (ToTranslate == "3. DeviceTool darf NICHT ohne schriftliche Genehmigung der Garnelor Software GmbH innerhalb anderer Software weitergegeben werden.")
            {
                returnstring = "3. You are NOT allowed to redistribute DeviceTool or to include it in your own software package.";
                return returnstring;
            }

            if (ToTranslate == "Filter löschen")
            {
                returnstring = "Remove filter";
                return returnstring;
            }

            if (ToTranslate == "Filter: AN")
            {
                returnstring = "Filter: ON";
                return returnstring;
            }

            if (ToTranslate == "Filter für Geräteklassen. Mehrere Geräteklassen angeben mit dem Pipe-Zeichen |. Beispiel: netzwerk|usb")
            {
                returnstring = "Device classes filter. Specify multiple device classes with the pipe character |. Example: ports|universal";
                return returnstring;
            }

            if (ToTranslate == "Hilfe")
            {
                returnstring = "Help";
                return returnstring;
            }

            if (ToTranslate == "Kopieren")
            {
                returnstring = "Copy";
                return returnstring;
            }

            if (ToTranslate == "Eigenschaften")
            {
                returnstring = "Properties";
                return returnstring;
            }

            if (ToTranslate == "Geräteinstanzpfad kopieren")
            {
                returnstring = "Copy device instance path";
                return returnstring;
            }

            if (ToTranslate == "In Zwischenablage kopiert: ")
            {
                returnstring = "Copied to clipboard: ";
                return returnstring;
            }

            if (ToTranslate == "")
            {
                returnstring = "";
                return returnstring;
            }

            if (ToTranslate == "")
            {
                returnstring = "";
                return returnstring;
            }

            if (ToTranslate == "||Laufwerke||")
            {
                returnstring = "||Disk drives||";
                return returnstring;
            }

            if (ToTranslate == "Laufwerke")
            {
                returnstring = "Disk drives";
                return returnstring;
            }

            if (ToTranslate == "||DVD/CD-ROM-Laufwerke||")
            {
                returnstring = "||DVD/CD-ROM drives||";
                return returnstring;
            }

            if (ToTranslate == "DVD/CD-ROM-Laufwerke")
            {
                returnstring = "DVD/CD-ROM drives";
                return returnstring;
            }

            if (ToTranslate == "||Akkus||")
            {
                returnstring = "||Batteries||";
                return returnstring;
            }

            if (ToTranslate == "Akkus")
            {
                returnstring = "Batteries";
                return returnstring;
            }

            if (ToTranslate == "||Andere Geräte||")
            {
                returnstring = "||Other devices||";
                return returnstring;
            }

            if (ToTranslate == "Andere Geräte")
            {
                returnstring = "Other devices";
                return returnstring;
            }

            if (ToTranslate == "||Anschlüsse (COM & LPT)||")
            {
                returnstring = "||Ports (COM & LPT)||";
                return returnstring;
            }

            if (ToTranslate == "Anschlüsse (COM & LPT)")
            {
                returnstring = "Ports (COM & LPT)";
                return returnstring;
            }

            if (ToTranslate == "||Audio-, Video- und Gamecontroller||")
            {
                returnstring = "||Sound, video and game controllers||";
                return returnstring;
            }

            if (ToTranslate == "Audio-, Video- und Gamecontroller")
            {
                returnstring = "Sound, video and game controllers";
                return returnstring;
            }

            if (ToTranslate == "||Biometrische Geräte||")
            {
                returnstring = "||Biometric||";
                return returnstring;
            }

            if (ToTranslate == "Biometrische Geräte")
            {
                returnstring = "Biometric";
                return returnstring;
            }

            // The key keeps the trailing space written by WMI_Query, while the English label has
            // none.
            if (ToTranslate == "||Bluetooth ||")
            {
                returnstring = "||Bluetooth Devices||";
                return returnstring;
            }

            if (ToTranslate == "Bluetooth ")
            {
                returnstring = "Bluetooth Devices";
                return returnstring;
            }

            if (ToTranslate == "||Computer||")
            {
                returnstring = "||Computer||";
                return returnstring;
            }

            if (ToTranslate == "Computer")
            {
                returnstring = "Computer";
                return returnstring;
            }

            if (ToTranslate == "||Eingabegeräte||")
            {
                returnstring = "||Human Interface Devices||";
                return returnstring;
            }

            if (ToTranslate == "Eingabegeräte")
            {
                returnstring = "Human Interface Devices";
                return returnstring;
            }

            if (ToTranslate == "||Grafikkarten||")
            {
                returnstring = "||Display adapters||";
                return returnstring;
            }

            if (ToTranslate == "Grafikkarten")
            {
                returnstring = "Display adapters";
                return returnstring;
            }

            if (ToTranslate == "||IDE ATA/ATAPI-Controller||")
            {
                returnstring = "||IDE ATA/ATAPI controllers||";
                return returnstring;
            }

            if (ToTranslate == "IDE ATA/ATAPI-Controller")
            {
                returnstring = "IDE ATA/ATAPI controllers";
                return returnstring;
            }

            if (ToTranslate == "||IEEE 1394 Bus-Hostcontroller||")
            {
                returnstring = "||IEEE 1394 host controllers||";
                return returnstring;
            }

            if (ToTranslate == "IEEE 1394 Bus-Hostcontroller")
            {
                returnstring = "IEEE 1394 host controllers";
                return returnstring;
            }

            if (ToTranslate == "||Mäuse und andere Zeigegeräte||")
            {
                returnstring = "||Mice and other pointing devices||";
                return returnstring;
            }

            if (ToTranslate == "Mäuse und andere Zeigegeräte")
            {
                returnstring = "Mice and other pointing devices";
                return returnstring;
            }

            if (ToTranslate == "||Monitore||")
            {
                returnstring = "||Monitors||";
                return returnstring;
            }

            if (ToTranslate == "Monitore")
            {
                returnstring = "Monitors";
                return returnstring;
            }

            if (ToTranslate == "||Prozessoren||")
            {
                returnstring = "||Processors||";
                return returnstring;
            }

            if (ToTranslate == "Prozessoren")
            {
                returnstring = "Processors";
                return returnstring;
            }

            if (ToTranslate == "||Sensoren||")
            {
                returnstring = "||Sensors||";
                return returnstring;
            }

            if (ToTranslate == "Sensoren")
            {
                returnstring = "Sensors";
                return returnstring;
            }

            if (ToTranslate == "||Sicherheitsgeräte||")
            {
                returnstring = "||Security devices||";
                return returnstring;
            }

            if (ToTranslate == "Sicherheitsgeräte")
            {
                returnstring = "Security devices";
                return returnstring;
            }

            if (ToTranslate == "||Speichertechnologietreiber||")
            {
                returnstring = "||Memory Technology Driver||";
                return returnstring;
            }

            if (ToTranslate == "Speichertechnologietreiber")
            {
                returnstring = "Memory Technology Driver";
                return returnstring;
            }

            if (ToTranslate == "||Systemgeräte||")
            {
                returnstring = "||System devices||";
                return returnstring;
            }

            if (ToTranslate == "Systemgeräte")
            {
                returnstring = "System devices";
                return returnstring;
            }

            if (ToTranslate == "||Bildverarbeitungsgeräte||")
            {
                returnstring = "||Imaging devices||";
                return returnstring;
            }

            if (ToTranslate == "Bildverarbeitungsgeräte")
            {
                returnstring = "Imaging devices";
                return returnstring;
            }

            if (ToTranslate == "||Diskettenlaufwerkcontroller||")
            {
                returnstring = "||Floppy drive controllers||";
                return returnstring;
            }

            if (ToTranslate == "Diskettenlaufwerkcontroller")
            {
                returnstring = "Floppy drive controllers";
                return returnstring;
            }

            if (ToTranslate == "||Tastaturen||")
            {
                returnstring = "||Keyboards||";
                return returnstring;
            }

            if (ToTranslate == "Tastaturen")
            {
                returnstring = "Keyboards";
                return returnstring;
            }

            if (ToTranslate == "||Diskettenlaufwerke||")
            {
                returnstring = "||Floppy disk drives||";
                return returnstring;
            }

            if (ToTranslate == "Diskettenlaufwerke")
            {
                returnstring = "Floppy disk drives";
                return returnstring;
            }

            if (ToTranslate == "||Druckwarteschlangen||")
            {
                returnstring = "||Print queues||";
                return returnstring;
            }

            if (ToTranslate == "Druckwarteschlangen")
            {
                returnstring = "Print queues";
                return returnstring;
            }

            if (ToTranslate == "||Drucker||")
            {
                returnstring = "||Printers||";
                return returnstring;
            }

            if (ToTranslate == "Drucker")
            {
                returnstring = "Printers";
                return returnstring;
            }

            if (ToTranslate == "||Softwaregeräte||")
            {
                returnstring = "||Software devices||";
                return returnstring;
            }

            if (ToTranslate == "Softwaregeräte")
            {
                returnstring = "Software devices";
                return returnstring;
            }

            if (ToTranslate == "||Speichercontroller||")
            {
                returnstring = "||Storage controllers||";
                return returnstring;
            }

            if (ToTranslate == "Speichercontroller")
            {
                returnstring = "Storage controllers";
                return returnstring;
            }

            if (ToTranslate == "||WSD Druckprovider||")
            {
                returnstring = "||WSD Print Provider||";
                return returnstring;
            }

            if (ToTranslate == "WSD Druckprovider")
            {
                returnstring = "WSD Print Provider";
                return returnstring;
            }

            if (ToTranslate == "||Audioeingänge und -ausgänge||")
            {
                returnstring = "||Audio inputs and outputs||";
                return returnstring;
            }

            if (ToTranslate == "Audioeingänge und -ausgänge")
            {
                returnstring = "Audio inputs and outputs";
                return returnstring;
            }

            // Here the trailing space survives in English too.
            if (ToTranslate == "||Speichervolumes ||")
            {
                returnstring = "||Storage volumes ||";
                return returnstring;
            }

            if (ToTranslate == "Speichervolumes ")
            {
                returnstring = "Storage volumes ";
                return returnstring;
            }

            if (ToTranslate == "||Smartcard-Leser||")
            {
                returnstring = "||Smart card readers||";
                return returnstring;
            }

            if (ToTranslate == "Smartcard-Leser")
            {
                returnstring = "Smart card readers";
                return returnstring;
            }

            if (ToTranslate == "||Nicht-PnP-Treiber||")
            {
                returnstring = "||Non-Plug and Play Drivers||";
                return returnstring;
            }

            if (ToTranslate == "Nicht-PnP-Treiber")
            {
                returnstring = "Non-Plug and Play Drivers";
                return returnstring;
            }

            if (ToTranslate == "||Smartcardfilter||")
            {
                returnstring = "||Smartcard filter||";
                return returnstring;
            }

            if (ToTranslate == "Smartcardfilter")
            {
                returnstring = "Smartcard filter";
                return returnstring;
            }

            if (ToTranslate == "||SD-Hostadapter||")
            {
                returnstring = "||SD host adapters||";
                return returnstring;
            }

            if (ToTranslate == "SD-Hostadapter")
            {
                returnstring = "SD host adapters";
                return returnstring;
            }

            if (ToTranslate == "||Kameras||")
            {
                returnstring = "||Cameras||";
                return returnstring;
            }

            if (ToTranslate == "Kameras")
            {
                returnstring = "Cameras";
                return returnstring;
            }

            if (ToTranslate == "||USB-Geräte||")
            {
                returnstring = "||USB devices||";
                return returnstring;
            }

            if (ToTranslate == "USB-Geräte")
            {
                returnstring = "USB devices";
                return returnstring;
            }

            if (ToTranslate == "||USB-Connector-Manager||")
            {
                returnstring = "||USB connector manager||";
                return returnstring;
            }

            if (ToTranslate == "USB-Connector-Manager")
            {
                returnstring = "USB connector manager";
                return returnstring;
            }

            if (ToTranslate == "||Softwarekomponenten||")
            {
                returnstring = "||Software components||";
                return returnstring;
            }

            if (ToTranslate == "Softwarekomponenten")
            {
                returnstring = "Software components";
                return returnstring;
            }

            if (ToTranslate == "||Systemmanagement-Geräte||")
            {
                returnstring = "||System management devices||";
                return returnstring;
            }

            if (ToTranslate == "Systemmanagement-Geräte")
            {
                returnstring = "System management devices";
                return returnstring;
            }

            if (ToTranslate == "")
            {
                returnstring = "";
                return returnstring;
            }

            if (ToTranslate == "")
            {
                returnstring = "";
                return returnstring;
            }

            if (ToTranslate == "")
            {
                returnstring = "";
                return returnstring;
            }


            return returnstring;
        }

        /// <summary>
        /// Opens Computer Management for the current host through cmd. Host names failing the
        /// character check end the call.
        /// </summary>
        private void MenuItemDeviceManager_Click(object sender, RoutedEventArgs e)
        {
            if (IsSafeHostname(hostname) == false)
            {
                return;
            }

            Process thisProc = Process.GetCurrentProcess();

            string argumente = "";
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            process.StartInfo = startInfo;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.FileName = "cmd.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Normal;

            // Example: /c compmgmt.msc /computer=PC1.
            argumente = "/c compmgmt.msc /computer=" + hostname;

            startInfo.Arguments = argumente;
            process.Start();
            process.Close();
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutDlgBox AboutBox = new AboutDlgBox();

            AboutBox.Title = gls("Über DeviceTool");
            AboutBox.ButtonOK.Content = gls("_OK");

            AboutBox.TextBoxMessage1.Text = "DeviceTool " + Version;
            AboutBox.LabelCopyright.Content = "© 2022 Garnelor Software GmbH";
            AboutBox.TextBlockLicense.Text = gls("Lizenzbestimmungen");
            AboutBox.LabelLic1.Content = gls("Lizenzbestimmungen") + " DeviceTool " + Version;
            AboutBox.TextBoxLic1.Text = gls("1. DeviceTool darf kostenlos verwendet werden. Sowohl privat als auch kommerziell.");
            AboutBox.TextBoxLic2.Text = gls("2. DeviceTool darf NICHT modifiziert werden.");
            AboutBox.TextBoxLic3.Text = gls("3. DeviceTool darf NICHT ohne schriftliche Genehmigung der Garnelor Software GmbH innerhalb anderer Software weitergegeben werden.");

            if (domain.ToLower() == "zenriro")
            {
                AboutBox.LabelCopyright.Content = "von Max Mustermann 2020";
                AboutBox.TextBlockMoreTools.Visibility = Visibility.Hidden;
                AboutBox.TextBlockLicense.Visibility = Visibility.Hidden;
            }

            AboutBox.LabelLic1.Visibility = Visibility.Hidden;
            AboutBox.TextBoxLic1.Visibility = Visibility.Hidden;
            AboutBox.TextBoxLic2.Visibility = Visibility.Hidden;
            AboutBox.TextBoxLic3.Visibility = Visibility.Hidden;

            AboutBox.TextBlockMoreTools.Text = gls("Weitere Tools...");

            AboutBox.ShowDialog();

            if (AboutBox.DialogResult.HasValue)
            {
                if (AboutBox.DialogResult.Value == true)
                {
                }
            }
        }

        private void TreeViewGroups_Expanded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Remembers the name of every expanded node in MainWindowVM.ExpandedMerker.
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                Node tempnode = item.Header as Node;
                if (tempnode != null)
                {
                    MainWindowVM.ExpandedMerker.Add(tempnode.Name.ToString());
                }

            }
        }

        /// <summary>
        /// On collapse every matching remembered name is overwritten with "&lt;deleted&gt;" rather
        /// than removed, so the positions of the other entries do not shift.
        /// </summary>
        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                Node tempnode = item.Header as Node;
                if (tempnode != null)
                {
                    for (int zl= 0; zl< MainWindowVM.ExpandedMerker.Count; zl++)
                    {
                        if (tempnode.Name.ToString() == MainWindowVM.ExpandedMerker[zl])
                        {
                            MainWindowVM.ExpandedMerker[zl] = "<deleted>";
                        }
                    }

                    if (MainWindowVM.ExpandedMerker.Count > 1)
                    {
                        MainWindowVM.ExpandedMerker[1] = MainWindowVM.ExpandedMerker[1];
                    }
                }

            }

        }

        /// <summary>
        /// Keeps gl_FilterWord in step with the filter box on every selection change.
        /// </summary>
        private void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            gl_FilterWord = TextBoxFilter.Text;
        }

        /// <summary>
        /// Leaving the filter box colours it as active and restarts the scan. An empty box resets
        /// the filter look and turns filtering off.
        /// </summary>
        private void TextBoxFilter_LostFocus(object sender, RoutedEventArgs e)
        {
            var bc = new BrushConverter();
            TextBoxFilter.Background = (Brush)bc.ConvertFrom("#FFB2EBFC");
            RectangleFilter.Fill = (Brush)bc.ConvertFrom("#FFB2EBFC");
            ImageX.Visibility = Visibility.Visible;

            if (TextBoxFilter.Text == "")
            {
                TextBoxFilter.Background = Brushes.White;
                gl_FilteringIsOn = false;
                RectangleFilter.Fill = Brushes.Transparent;
                ImageX.Visibility = Visibility.Hidden;
                LabelFilter.Visibility = Visibility.Visible;
            }
            TreeViewGroups.Focus();
            StartQueryByUser();
        }

        /// <summary>
        /// Return in the filter box applies the filter by starting a scan.
        /// </summary>
        private void TextBoxFilter_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var bc = new BrushConverter();
                TextBoxFilter.Background = (Brush)bc.ConvertFrom("#FFB2EBFC");
                ImageX.Visibility = Visibility.Visible;
                TreeViewGroups.Focus();
                StartQueryByUser();
            }
        }

        private void LabelSearch_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.IBeam;
        }

        private void LabelSearch_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Clicking the filter placeholder focuses the box and offers the last cleared filter word,
        /// fully selected.
        /// </summary>
        private void LabelSearch_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LabelFilter.Visibility = Visibility.Hidden;
            TextBoxFilter.Focus();
            if (gl_FilterWord_old != "")
            {
                TextBoxFilter.Text = gl_FilterWord_old;
                TextBoxFilter.SelectAll();
            }
        }

        /// <summary>
        /// Clears the filter, remembering the old word, and rescans.
        /// </summary>
        private void ImageX_Click(object sender, MouseButtonEventArgs e)
        {
            gl_FilterWord_old = gl_FilterWord;
            TextBoxFilter.Background = Brushes.White;
            gl_FilteringIsOn = false;
            ImageX.Visibility = Visibility.Hidden;
            TextBoxFilter.Text = "";
            gl_FilterWord = "";
            LabelFilter.Visibility = Visibility.Visible;
            RectangleFilter.Fill = Brushes.Transparent;
            TreeViewGroups.Focus();
            StartQueryByUser();
        }

        private void ImageX_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Focusing the box hides the placeholder and shows the clear button.
        /// </summary>
        private void TextBoxFilter_GotFocus(object sender, RoutedEventArgs e)
        {
            LabelFilter.Visibility = Visibility.Hidden;

            ImageX.Visibility = Visibility.Visible;
            TextBoxFilter.SelectAll();
        }

        private void ImageX_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The filter status label, visible only in the simple view, switches back to the advanced
        /// view.
        /// </summary>
        private void LabelFilterStatus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            gl_AvancedView = true;
            SetView();
        }

        private void LabelFilterStatus_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void LabelFilterStatus_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void TextBoxFilter_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBoxFilter.SelectAll();
        }

        /// <summary>
        /// Opens a help page chosen by the current language through the shell's default handler.
        /// </summary>
        private void MenuItemHelpMe_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceTool_Language == "german")
            {
                System.Diagnostics.Process.Start("http://www.docs-de.example/help.html");
                return;
            }
            System.Diagnostics.Process.Start("http://www.docs-en.example/help.html");
        }

        private void MenuItemProperty_Click(object sender, RoutedEventArgs e)
        {
            ShowProperties();
        }

        /// <summary>
        /// Return opens the value dialog when at least one row is selected.
        /// </summary>
        private void ListViewComputers_KeyDown(object sender, KeyEventArgs e)
        {
            if (ListViewComputers.SelectedItems.Count < 1)
            {
                return;

            }
            if (e.Key == Key.Return)
            {
                ShowProperties();
            }
        }

        private void Shortcut_ClickF5(object sender, RoutedEventArgs e)
        {
            StartQueryByUser();
        }

        /// <summary>
        /// Loads vendors.txt from the program folder into UsbVendors, then moves every line from
        /// the "---PCI" marker to the end into PciVendors and blanks those lines in UsbVendors.
        /// usbvendorscounter becomes the marker's index (the last marker if there are several).
        /// Without any marker it stays 0, and USB lookups find nothing. The arrays hold 50000 and
        /// 25000 lines.
        /// </summary>
        private void ReadVendors()
        {
            int aa = 0;

            try
            {
                StreamReader file = new StreamReader(owndir + "\\" + "vendors.txt", Encoding.Default);

                while (file.Peek() != -1)
                {
                    UsbVendors[aa] = file.ReadLine();
                    aa++;
                }

                file.Close();
            }
            catch (Exception)
            {
            }

            // PCI Vendors löschen und in Extra-Liste einlesen
            bool aActivated = false;
            int pci_countera = 0;

            // Once the marker is seen, every later line is moved as well.
            for (int i=0; i< aa; i++)
            {
                if (UsbVendors[i].StartsWith("---PCI"))
                {
                    aActivated = true;
                    usbvendorscounter = i;
                }

                if (aActivated == true)
                {
                    PciVendors[pci_countera] = UsbVendors[i];
                    pci_countera++;
                    UsbVendors[i] = "";
                }
            }

            pcivendorscounter = pci_countera;
        }

        /// <summary>
        /// Looks up vendor and product names for a USB or PCI instance path in the lists built by
        /// ReadVendors. The first 21 characters, lower-cased, hold both IDs at fixed offsets: in
        /// "usb\vid_1234&amp;pid_5678", characters 8–11 are the vendor ID and 17–20 the product ID,
        /// and "pci\ven_1234&amp;dev_5678" has the same layout. The result is "vendor | product",
        /// just the vendor, or "".
        /// </summary>
        private string GetVendorDetails(string MyDeviceInstancePath)
        {
            string returnvalue = "";

            if (MyDeviceInstancePath.ToLower().StartsWith("usb\\"))
            {
                //USB\VID_09DA&PID_0006\5&3967297b&0&3
                string compare1 = "";

                // Shorter paths cannot hold both IDs.
                if (MyDeviceInstancePath.Length < 21)
                {
                    return "";
                }

                try
                {
                    if (MyDeviceInstancePath.ToLower().StartsWith("usb\\vid_"))
                    {
                        compare1 = MyDeviceInstancePath.Substring(0, 21).ToLower();

                    }
                    else
                    {
                        return "";
                    }

                    // A vendor line starts with the 4-digit ID and has its name from column 6. A
                    // product line has one leading character, the ID in columns 1–4 and its name
                    // from column 7. Example: "1234  Maker" followed later by a product line with
                    // "5678  Widget" after its leading character gives "Maker | Widget".
                    for (int i = 0; i < usbvendorscounter; i++)
                    {

                        if (UsbVendors[i].Length >= 7)
                        {
                            if (UsbVendors[i].ToLower().Substring(0, 4) == compare1.Substring(8, 4))
                            {
                                returnvalue = UsbVendors[i].Substring(6);

                                // The product scan starts at the vendor line itself and stops at
                                // the first matching line.
                                for (int ii = i; ii < usbvendorscounter; ii++)
                                {
                                    if (UsbVendors[ii].Length >= 7)
                                    {
                                        if (UsbVendors[ii].ToLower().Substring(1, 4) == compare1.Substring(17, 4))
                                        {
                                            returnvalue = returnvalue + " | " + UsbVendors[ii].Substring(7);
                                            break;
                                        }

                                    }
                                }

                                break;
                            }

                        }
                    }
                }
                catch (Exception)
                {
                }
            }


            if (MyDeviceInstancePath.ToLower().StartsWith("pci\\"))
            {
                //PCI\VEN_8086&DEV_1234\...
                string compare1 = "";

                if (MyDeviceInstancePath.Length < 21)
                {
                    return "";
                }

                try
                {
                    if (MyDeviceInstancePath.ToLower().StartsWith("pci\\ven_"))
                    {
                        compare1 = MyDeviceInstancePath.Substring(0, 21).ToLower();

                    }
                    else
                    {
                        return "";
                    }

                    // Same lookup against the PCI list. The marker line at index 0 is part of it
                    // but cannot match a hexadecimal ID.
                    for (int i = 0; i < pcivendorscounter; i++)
                    {
                        
                        if (PciVendors[i].Length >= 7)
                        {
                            if (PciVendors[i].ToLower().Substring(0, 4) == compare1.Substring(8, 4))
                            {
                                returnvalue = PciVendors[i].Substring(6);

                                for (int ii = i; ii < pcivendorscounter; ii++)
                                {
                                    if (PciVendors[ii].Length >= 7)
                                    {
                                        if (PciVendors[ii].ToLower().Substring(1, 4) == compare1.Substring(17, 4))
                                        {
                                            returnvalue = returnvalue + " | " + PciVendors[ii].Substring(7);
                                            break;
                                        }

                                    }
                                }

                                break;
                            }

                        }
                    }
                }
                catch (Exception)
                {
                }
            }







            return returnvalue;
        }

        /// <summary>
        /// Background thread, started once per user query. It writes
        /// "DeviceID||DriverVersion||Manufacturer" for every signed driver that has an ID and a
        /// version to devicedrivers{MyInstance}-{hostname}.txt. Any failure, an unreachable host
        /// included, leaves the file missing or partial.
        /// </summary>
        private void GetDriverVersion()
        {
            try
            {
                ConnectionOptions options = new ConnectionOptions();

                options.Timeout = TimeSpan.FromSeconds(20);
                options.Impersonation = ImpersonationLevel.Impersonate;

                ManagementScope scope1 = new ManagementScope("\\\\" + hostname + "\\root\\cimv2", options);


                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPSignedDriver");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope1, query);
                ManagementObjectCollection queryCollection = searcher.Get();
                StreamWriter file = new StreamWriter(localappdata + "\\" + "devicedrivers" + MyInstance + "-" + hostname + ".txt", false, Encoding.Default);

                foreach (ManagementObject m in queryCollection)
                {
                    try
                    {
                        string mymyDeviceID = "";
                        string myDriverVersion = "";
                        string myManufacturer = "";

                        if (m["DeviceID"] != null)
                        {
                            mymyDeviceID = m["DeviceID"].ToString();
                        }

                        if (m["DriverVersion"] != null)
                        {
                            myDriverVersion = m["DriverVersion"].ToString();
                        }

                        if (m["Manufacturer"] != null)
                        {
                            myManufacturer = m["Manufacturer"].ToString();
                        }

                        // Entries without an ID or a version are left out.
                        if (mymyDeviceID != "" && myDriverVersion != "")
                        {
                            file.WriteLine(mymyDeviceID + "||" + myDriverVersion + "||" + myManufacturer);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                file.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the driver file for the line whose ID equals MyDeviceID ignoring case, and formats
        /// the rest as "version   (manufacturer)". Example: "10.0.1||Maker" gives "10.0.1
        /// (Maker)", and "10.0.1||" gives "10.0.1   " once the empty "()" is removed. Returns ""
        /// when the file or the line is missing.
        /// </summary>
        private string GetDriverVersionForDevice(string MyDeviceID)
        {
            string templine = "";
            string returnstring = "";

            try
            {
                StreamReader file = new StreamReader(localappdata + "\\" + "devicedrivers" + MyInstance + "-" + hostname + ".txt", Encoding.Default);

                while (file.Peek() != -1)
                {
                    templine = file.ReadLine();
                    if (templine.ToLower().StartsWith(MyDeviceID.ToLower() + "||"))
                    {
                        int vid = templine.IndexOf("||");
                        if (vid > -1)
                        {
                            returnstring = templine.Substring(vid + 2);
                        }

                        // If the rest already ends with ')', as in "10.0.1||Maker (X)", the "||"
                        // simply becomes three spaces and no parentheses are added.
                        if (returnstring.EndsWith(")"))
                        {
                            returnstring = returnstring.Replace("||", "   ");
                        }
                        else
                        {
                             returnstring = returnstring.Replace("||", "   (") + ")";
                            returnstring = returnstring.Replace("()", "");
                        }

                        break;
                    }
                }


                file.Close();
            }
            catch (Exception)
            {
            }
            return returnstring;
        }

        /// <summary>
        /// Background thread. It reads Caption and BuildNumber of the operating system and stores
        /// "caption label" in gl_OperatingSystem for the 600 ms tick to show. Failures leave the
        /// text empty, as StartQueryByUser set it.
        /// </summary>
        private void GetOsVersion()
        {
            try
            {
                ConnectionOptions options = new ConnectionOptions();

                options.Timeout = TimeSpan.FromSeconds(20);
                options.Impersonation = ImpersonationLevel.Impersonate;

                ManagementScope scope1 = new ManagementScope("\\\\" + hostname + "\\root\\cimv2", options);


                //Query system for Operating System information
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope1, query);
                ManagementObjectCollection queryCollection = searcher.Get();
                foreach (ManagementObject m in queryCollection)
                {
                    try
                    {
                        string myCaption = "";
                        string myBuildNumber = "";

                        if (m["Caption"] != null)
                        {
                            myCaption = m["Caption"].ToString();
                        }

                        if (m["BuildNumber"] != null)
                        {
                            myBuildNumber = m["BuildNumber"].ToString();
                        }

                        // Captions containing " 10 " get a release label from the table; for
                        // example build 19044 becomes "(21H2)". Other builds and other systems get
                        // "(Build: n)".
                        if (myCaption.Contains(" 10 "))
                        {
                            switch (myBuildNumber)
                            {
                                case "19044":
                                    myBuildNumber = "(21H2)";
                                    break;

                                case "19043":
                                    myBuildNumber = "(21H1)";
                                    break;

                                case "19042":
                                    myBuildNumber = "(20H2)";
                                    break;

                                case "19041":
                                    myBuildNumber = "(20H1)";
                                    break;

                                case "18363":
                                    myBuildNumber = "(1909)";
                                    break;

                                case "18362":
                                    myBuildNumber = "(1903)";
                                    break;

                                case "17763":
                                    myBuildNumber = "(1809)";
                                    break;

                                case "17134":
                                    myBuildNumber = "(1803)";
                                    break;

                                case "16299":
                                    myBuildNumber = "(1709)";
                                    break;

                                case "15063":
                                    myBuildNumber = "(1703)";
                                    break;

                                case "14393":
                                    myBuildNumber = "(1607)";
                                    break;

                                case "10586":
                                    myBuildNumber = "(1511)";
                                    break;

                                case "10240":
                                    myBuildNumber = "(1507)";
                                    break;

                                default:
                                    myBuildNumber = "(Build: " + myBuildNumber + ")";
                                    break;
                            }
                        }
                        else
                        {
                            myBuildNumber = "(Build: " + myBuildNumber + ")";
                        }

                        // With several operating-system objects, the last one wins.
                        gl_OperatingSystem = myCaption + " " + myBuildNumber;

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens a tools web page chosen by the current language.
        /// </summary>
        private void MenuItemMoreTools_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceTool_Language == "german")
            {
                System.Diagnostics.Process.Start("http://www.tools-de.example");
                return;
            }
            System.Diagnostics.Process.Start("http://www.tools-en.example");
        }

        /// <summary>
        /// Copies the instance path of the device last shown and shows a note for four 600 ms
        /// ticks.
        /// </summary>
        private void ButtonGeraeteInstanzPfad_Click(object sender, RoutedEventArgs e)
        {
            TextBoxInfo.Visibility = Visibility.Visible;
            put_in_clipboard(gl_geraeteinstanzpfad);
            gl_TextBoxInfoVisible = 4;
            TextBoxInfo.Text = gls("In Zwischenablage kopiert: ") + Environment.NewLine + Environment.NewLine + gl_geraeteinstanzpfad;
        }

        /// <summary>
        /// Stops and then starts the Windows service named in the sc commands on the machine typed
        /// in the combo box. Each command runs in a visible console that waits 3 seconds
        /// afterwards, and both are awaited, so the window does not respond until they finish. A
        /// name failing the character check ends the call.
        /// </summary>
        private void ButtonRestartUSBSecure_Click(object sender, RoutedEventArgs e)
        {
            if (IsSafeHostname(ComboBoxComputer.Text) == false)
            {
                return;
            }

            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            process.StartInfo = startInfo;
            startInfo.CreateNoWindow = false;
            startInfo.UseShellExecute = false;
            startInfo.FileName = "cmd.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.Arguments = "/c mode 80,15 & sc \\\\" + ComboBoxComputer.Text + " stop USBSecure" + " & timeout /t 3";
            process.Start();
            process.WaitForExit();
            process.Close();

            Process process1 = new Process();
            ProcessStartInfo startInfo1 = new ProcessStartInfo();
            process1.StartInfo = startInfo1;
            startInfo1.CreateNoWindow = false;
            startInfo1.UseShellExecute = false;
            startInfo1.FileName = "cmd.exe";
            startInfo1.WindowStyle = ProcessWindowStyle.Normal;
            startInfo1.Arguments = "/c mode 80,15 & sc \\\\" + ComboBoxComputer.Text + " start USBSecure" + " & timeout /t 3";
            process1.Start();
            process1.WaitForExit();
            process1.Close();
            
        }
    }
}
