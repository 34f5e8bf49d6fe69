/*
 * Builds and maintains a device tree for the main window from text lines whose fields are
 * separated by "||". The fields are a host name, a category, optional deeper names, then a status
 * field and an index field. AddTreeViewItems walks one line part by part, reusing cached host and
 * category nodes and creating the rest, and gives each new node an icon, an index, an expansion
 * state and the raw status. All state is static and shared: the root collection, the cache keyed
 * by the path of names, the list of expanded names and the last index. The usual order is to
 * construct the view model once, call ClearAll to empty the tree, then call ShowAllDevices to feed
 * every stored line through AddTreeViewItems.
 */
namespace DeviceTool
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    /// <summary>
    /// Holds the device tree as static members, so the helpers can be called without an instance,
    /// but the root collection stays null until the constructor has run at least once.
    /// </summary>
    public class MainWindowVM : ObservableObject
    {
        /// <summary>
        /// Top-level nodes of the tree, normally the single host node; it is created by the
        /// constructor and replaced each time another instance is built, so any earlier reference
        /// keeps pointing at the old collection.
        /// </summary>
        public static ObservableCollection<Node> mRootNodes;

        /// <summary>
        /// Returns whatever collection mRootNodes holds at the moment of each read, so later reads
        /// see a replacement made by the constructor, and items added to the current collection
        /// show through without a new read.
        /// </summary>
        public static IEnumerable<Node> RootNodes
        {
            get { return mRootNodes; }
        }

        private List<string[]> TreeNodes = new List<string[]>();

        /// <summary>
        /// Maps a path key such as "|PC|Monitore" to its node so that later lines reuse the same
        /// host and category nodes instead of adding copies; only host and category nodes are
        /// stored, never device leaves, and ClearAll empties it.
        /// </summary>
        public static Dictionary<string, Node> nodeCache = new Dictionary<string, Node>();

        /// <summary>
        /// Scratch value shared across calls: 0 for the host node, a fixed negative number for each
        /// known category, and the parsed last field for other nodes; because it is static, a
        /// failed parse keeps whatever an earlier part or line left here.
        /// </summary>
        public static int MyIndex;

        /// <summary>
        /// Only resets the root collection; the cache, the expanded-name list and MyIndex keep
        /// their contents across constructions.
        /// </summary>
        public MainWindowVM()
        {
            mRootNodes = new ObservableCollection<Node>();
        }

        /// <summary>
        /// Adds one "||"-separated line to the tree. For "PC||Monitore||Generic Monitor||0||7" the
        /// loop visits "PC", "Monitore" and "Generic Monitor", building keys "|PC", "|PC|Monitore"
        /// and "|PC|Monitore|Generic Monitor", and treats "0" as the status and "7" as the index. A
        /// part whose key is cached becomes the parent for the next part without being recreated;
        /// an uncached part gets a new node that is attached under the current parent, or to the
        /// roots when there is none.
        /// </summary>
        public static void AddTreeViewItems(string nodeLine)
        {
            // Any exception stops the rest of this line without notice; nodes already added to the
            // tree and the cache for earlier parts stay in place.
            try
            {
                // Throws InvalidCastException if the application's main window is not a
                // MainWindow; the catch below then swallows it and nothing is added.
                var mainw = (MainWindow)Application.Current.MainWindow;

                // Stays null until the first part is accepted, so that part's new node goes into
                // the roots and every later part nests under the node before it.
                Node parent = null;
                // Grows by "|" plus each accepted name, so it identifies a node by its full path
                // rather than by its name alone.
                var key = string.Empty;
                // Counts accepted parts so far in this line, whether they were found in the cache
                // or newly created; only the first accepted part sees zero.
                var depth = 0;
                // Declared outside the loop, but reset at the top of every accepted part from
                // depth, so a category's flag does not leak into the next part.
                var expand_inner = true;
                // Also declared outside the loop and never reset inside it, so a part that matches
                // none of the icon checks keeps the icon chosen for the previous part of the same
                // line, or "" for the first.
                var mystatus = "";
                // StringSplitOptions.None keeps empty fields, so "PC||||x||0||7" gives an empty
                // name in the second position; that part is still walked and later shown under a
                // fallback label.
                var nodeParts = nodeLine.Split(new[] { "||" }, StringSplitOptions.None);
                // Stops before the last two fields, which hold the status and the index; a line
                // with fewer than three fields runs no iteration and adds nothing.
                for (var i = 0; i < nodeParts.Length - 2; ++i)
                {
                    // Used both as the key segment and as the node label, except that a blank name
                    // is relabelled further down after the key has already been built.
                    var nodeName = nodeParts[i];

                    // When hidden devices are not shown, parts whose lowercased name matches the
                    // listed miniport, tunnel-adapter, kernel-debug, cluster, RAS or NDIS-virtual
                    // patterns are skipped, and the whole line is skipped if it contains any of
                    // the three category markers tested with nodeLine.Contains. A skipped part
                    // extends neither key nor depth and leaves parent unchanged, so the next
                    // accepted part of the line attaches to the node before it.
                    if (mainw.gl_ShowHiddenDevices || (!(nodeName.ToLower().StartsWith("microsoft") && nodeName.ToLower().Contains("miniport")) && !(nodeName.ToLower().StartsWith("wan") && nodeName.ToLower().Contains("miniport")) && !(nodeName.ToLower().StartsWith("microsoft isatap") || nodeName.ToLower().StartsWith("microsoft-isatap") || nodeName.ToLower().StartsWith("teredo") || nodeName.ToLower().StartsWith("isatap.") || nodeName.ToLower().StartsWith("microsoft kernel debug network adapter") || nodeName.ToLower().StartsWith("microsoft failover cluster virtual adapter") || nodeName.ToLower().Contains("virtual adapter")) && !(nodeName.ToLower().Contains("async") && nodeName.ToLower().Contains("ras")) && (!(nodeName.ToLower().Contains("ndis") && nodeName.ToLower().Contains("virtual"))) && !(nodeLine.Contains(mainw.gls("||Nicht-PnP-Treiber||")) || nodeLine.Contains(mainw.gls("||Smartcardfilter||")) || nodeLine.Contains(mainw.gls("||Speichervolumes ||")))))
                    {
                        // Only the first accepted part, normally the host, starts out expanded;
                        // later parts start collapsed and may be reopened by a category flag or by
                        // the expanded-name list.
                        if (depth > 0)
                        {
                            expand_inner = false;
                        }
                        else
                        {
                            expand_inner = true;
                        }

                        // Extended before the cache lookup, so the lookup always uses the full
                        // path up to and including this part.
                        key += "|" + nodeName;
                        Node node;
                        // On a hit, creation is skipped entirely and the cached node simply
                        // becomes the parent below, so its icon, index and expansion state are not
                        // refreshed by this line.
                        if (!nodeCache.TryGetValue(key, out node))
                        {
                            // Parsing happens for each uncached part, but it always reads the same
                            // last field, so every new node from one line gets the same parsed
                            // index unless a name check below replaces it.
                            try
                            {
                                // For a last field of "7" MyIndex becomes 7; for a non-numeric
                                // field int.Parse throws, the empty catch ignores it, and MyIndex
                                // keeps its previous value.
                                MyIndex = int.Parse(nodeParts[nodeParts.Length - 1]);
                            }
                            catch (Exception ex)
                            {
                            }

                            // These prefix checks choose an icon from the line's category field,
                            // which is why the prefix is the host name followed by the gls result
                            // for the delimited category label. Each block starts with the unknown
                            // icon, switches to the disabled icon when the status field is "22"
                            // and to the plain icon when it is "0"; any other status keeps the
                            // unknown icon. They run for every uncached part of the line,
                            // including the host and category parts, whose icons are then
                            // overridden by the name checks further down.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||USB-Controller||")))
                            {
                                mystatus = "USB-Controller_Unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "USB-Controller_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "USB-Controller.png";
                                }
                            }

                            // A status of "0" on a line under this category gives
                            // Netzwerkadapter.png, "22" gives the disabled icon, and for example
                            // "28" leaves the unknown icon.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Netzwerkadapter||")))
                            {
                                mystatus = "Netzwerkadapter_Unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Netzwerkadapter_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Netzwerkadapter.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Tragbare Geräte||")))
                            {
                                mystatus = "PortableDevices_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "PortableDevices_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "PortableDevices.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Laufwerke||")))
                            {
                                mystatus = "DiskDrives_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "DiskDrives_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "DiskDrives.png";
                                }
                            }

                            // The label contains a slash, but the whole delimited text, slash
                            // included, is matched against the start of the line, so the slash has
                            // no special meaning here.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||DVD/CD-ROM-Laufwerke||")))
                            {
                                mystatus = "DVD-CD-ROM-Drive_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "DVD-CD-ROM-Drive_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "DVD-CD-ROM-Drive.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Akkus||")))
                            {
                                mystatus = "Akku_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Akku_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Akku.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Andere Geräte||")))
                            {
                                mystatus = "OtherDevices_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "OtherDevices_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "OtherDevices.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Anschlüsse (COM & LPT)||")))
                            {
                                mystatus = "Port_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Port_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Port.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Audio-, Video- und Gamecontroller||")))
                            {
                                mystatus = "Audio_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Audio_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Audio.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Biometrische Geräte||")))
                            {
                                mystatus = "Biometric_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Biometric_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Biometric.png";
                                }
                            }

                            // The label ends with a space before the delimiter, so it only matches
                            // lines whose category field carries that same trailing space.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Bluetooth ||")))
                            {
                                mystatus = "Bluetooth_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Bluetooth_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Bluetooth.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Computer||")))
                            {
                                mystatus = "Computer_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Computer_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Computer.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Eingabegeräte||")))
                            {
                                mystatus = "Eingabegeraete_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Eingabegeraete_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Eingabegeraete.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Grafikkarten||")))
                            {
                                mystatus = "Grafikkarte_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Grafikkarte_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Grafikkarte.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||IDE ATA/ATAPI-Controller||")))
                            {
                                mystatus = "IdeAtaAtapi-Controller_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "IdeAtaAtapi-Controller_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "IdeAtaAtapi-Controller.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||IEEE 1394 Bus-Hostcontroller||")))
                            {
                                mystatus = "IEEE1394Hostcontroller_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "IEEE1394Hostcontroller_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "IEEE1394Hostcontroller.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Mäuse und andere Zeigegeräte||")))
                            {
                                mystatus = "Mouse_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Mouse_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Mouse.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Monitore||")))
                            {
                                mystatus = "Monitors_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Monitors_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Monitors.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Prozessoren||")))
                            {
                                mystatus = "CPU_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "CPU_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "CPU.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Sensoren||")))
                            {
                                mystatus = "Sensoren_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Sensoren_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Sensoren.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Sicherheitsgeräte||")))
                            {
                                mystatus = "Sicherheitsgeraete_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Sicherheitsgeraete_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Sicherheitsgeraete.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Speichertechnologietreiber||")))
                            {
                                mystatus = "Speichertechnologietreiber_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Speichertechnologietreiber_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Speichertechnologietreiber.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Systemgeräte||")))
                            {
                                mystatus = "Systemgeraete_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Systemgeraete_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Systemgeraete.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Bildverarbeitungsgeräte||")))
                            {
                                mystatus = "ImagingDevices_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "ImagingDevices_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "ImagingDevices.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Diskettenlaufwerkcontroller||")))
                            {
                                mystatus = "Diskettenlaufwerkcontroller_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Diskettenlaufwerkcontroller_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Diskettenlaufwerkcontroller.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Diskettenlaufwerke||")))
                            {
                                mystatus = "FloppyDisk_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "FloppyDisk_Disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "FloppyDisk.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Tastaturen||")))
                            {
                                mystatus = "Keyboard_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Keyboard_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Keyboard.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Druckwarteschlangen||")))
                            {
                                mystatus = "Druckwarteschlangen_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Druckwarteschlangen_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Druckwarteschlangen.png";
                                }
                            }

                            // Printer lines reuse the print-queue icons; a print-queue line does
                            // not match here, because the category field must end at the delimiter
                            // right after the printer label.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Drucker||")))
                            {
                                mystatus = "Druckwarteschlangen_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Druckwarteschlangen_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Druckwarteschlangen.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Softwaregeräte||")))
                            {
                                mystatus = "SoftwareDevices_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "SoftwareDevices_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "SoftwareDevices.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Speichercontroller||")))
                            {
                                mystatus = "Speichercontroller_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Speichercontroller_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Speichercontroller.png";
                                }
                            }

                            // This category reuses the generic computer icons rather than a
                            // dedicated set.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||WSD Druckprovider||")))
                            {
                                mystatus = "DefaultComputerIcon_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "DefaultComputerIcon_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "DefaultComputerIcon.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Audioeingänge und -ausgänge||")))
                            {
                                mystatus = "Audio_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Audio_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Audio.png";
                                }
                            }

                            // Lines under this category are dropped by the hidden-device test at
                            // the top of the loop unless hidden devices are shown, so this icon
                            // choice only takes effect in that mode; the label also ends with a
                            // space.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Speichervolumes ||")))
                            {
                                mystatus = "DiskDrives_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "DiskDrives_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "DiskDrives.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Smartcard-Leser||")))
                            {
                                mystatus = "Smartcard-Leser_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Smartcard-Leser_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Smartcard-Leser.png";
                                }
                            }

                            // Every status gives the same icon here, and like the storage-volume
                            // case this block only takes effect when hidden devices are shown.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Nicht-PnP-Treiber||")))
                            {
                                mystatus = "Nicht-PNP-Treiber.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Nicht-PNP-Treiber.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Nicht-PNP-Treiber.png";
                                }
                            }

                            // Shares the smart-card reader icons and is likewise reached only when
                            // hidden devices are shown.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Smartcardfilter||")))
                            {
                                mystatus = "Smartcard-Leser_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Smartcard-Leser_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Smartcard-Leser.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Firmware||")))
                            {
                                mystatus = "Firmware_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Firmware_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Firmware.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||SD-Hostadapter||")))
                            {
                                mystatus = "SD-Hostadapter_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "SD-Hostadapter_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "SD-Hostadapter.png";
                                }
                            }

                            // This platform-manager category is shown with the system-device
                            // icons.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Intel(R) Dynamic Platform and Thermal Framework Manager||")))
                            {
                                mystatus = "Systemgeraete_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Systemgeraete_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Systemgeraete.png";
                                }
                            }

                            // Unlike most categories, the default here is the plain icon, so only
                            // a status of "22" changes it.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Kameras||")))
                            {
                                mystatus = "Kameras.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Kameras_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Kameras.png";
                                }
                            }

                            // Shown with the system-device icons, like the other categories that
                            // lack their own set.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||DAQCard||")))
                            {
                                mystatus = "Systemgeraete_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Systemgeraete_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Systemgeraete.png";
                                }
                            }

                            // USB device lines reuse the USB controller icons, as does the
                            // connector-manager category below.
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||USB-Geräte||")))
                            {
                                mystatus = "USB-Controller_Unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "USB-Controller_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "USB-Controller.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||USB-Connector-Manager||")))
                            {
                                mystatus = "USB-Controller_Unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "USB-Controller_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "USB-Controller.png";
                                }
                            }

                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Softwarekomponenten||")))
                            {
                                mystatus = "SoftwareComponents_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "SoftwareComponents_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "SoftwareComponents.png";
                                }
                            }

                            // The last prefix check; a line whose category matches none of these
                            // keeps mystatus as it was before, so its icon comes from an earlier
                            // part of the same line or stays "".
                            if (nodeLine.StartsWith(mainw.hostname + mainw.gls("||Systemmanagement-Geräte||")))
                            {
                                mystatus = "Systemgeraete_unknown.png";
                                if (nodeParts[nodeParts.Length - 2] == "22")
                                {
                                    mystatus = "Systemgeraete_disabled.png";
                                }

                                if (nodeParts[nodeParts.Length - 2] == "0")
                                {
                                    mystatus = "Systemgeraete.png";
                                }
                            }

                            // The name checks come after the prefix checks on purpose, so for the
                            // host and category parts they override the icon and index just
                            // chosen. The host node always gets index 0 and the computer icon,
                            // whatever its status.
                            if (nodeName == mainw.hostname)
                            {
                                MyIndex = 0;
                                mystatus = "DefaultComputerIcon.png";
                            }

                            // A category node takes its expansion state from the main window's
                            // per-category flag, a fixed negative index and its plain icon
                            // regardless of status. For this category the node gets -1 and
                            // USB-Controller.png even if the status field is "22".
                            if (nodeName == mainw.gls("USB-Controller"))
                            {
                                expand_inner = mainw.USBController_Expand;
                                MyIndex = -1;
                                mystatus = "USB-Controller.png";
                            }

                            if (nodeName == mainw.gls("Netzwerkadapter"))
                            {
                                expand_inner = mainw.Netzwerkadapter_Expand;
                                MyIndex = -2;
                                mystatus = "Netzwerkadapter.png";
                            }

                            if (nodeName == mainw.gls("Tragbare Geräte"))
                            {
                                expand_inner = mainw.TragbareGeraete_Expand;
                                MyIndex = -3;
                                mystatus = "PortableDevices.png";
                            }

                            if (nodeName == mainw.gls("Laufwerke"))
                            {
                                expand_inner = mainw.Laufwerke_Expand;
                                MyIndex = -4;
                                mystatus = "DiskDrives.png";
                            }

                            // As with the prefix check, the slash is just part of the compared
                            // label; this category's node gets index -5.
                            if (nodeName == mainw.gls("DVD/CD-ROM-Laufwerke"))
                            {
                                expand_inner = mainw.DVDCDROMLaufwerke_Expand;
                                MyIndex = -5;
                                mystatus = "DVD-CD-ROM-Drive.png";
                            }

                            if (nodeName == mainw.gls("Akkus"))
                            {
                                expand_inner = mainw.Akkus_Expand;
                                MyIndex = -6;
                                mystatus = "Akku.png";
                            }

                            if (nodeName == mainw.gls("Andere Geräte"))
                            {
                                expand_inner = mainw.AndereGeraete_Expand;
                                MyIndex = -7;
                                mystatus = "OtherDevices.png";
                            }

                            if (nodeName == mainw.gls("Anschlüsse (COM & LPT)"))
                            {
                                expand_inner = mainw.AnschluesseCOMLPT_Expand;
                                MyIndex = -8;
                                mystatus = "Port.png";
                            }

                            if (nodeName == mainw.gls("Audio-, Video- und Gamecontroller"))
                            {
                                expand_inner = mainw.AudioVideoundGamecontroller_Expand;
                                MyIndex = -9;
                                mystatus = "Audio.png";
                            }

                            if (nodeName == mainw.gls("Biometrische Geräte"))
                            {
                                expand_inner = mainw.BiometrischeGeraete_Expand;
                                MyIndex = -10;
                                mystatus = "Biometric.png";
                            }

                            // The trailing space matters here too: a category field "Bluetooth"
                            // without it will not match, and the node then keeps the device index
                            // and prefix-based icon.
                            if (nodeName == mainw.gls("Bluetooth "))
                            {
                                expand_inner = mainw.BluetoothFunkgeraet_Expand;
                                MyIndex = -11;
                                mystatus = "Bluetooth.png";
                            }

                            if (nodeName == mainw.gls("Computer"))
                            {
                                expand_inner = mainw.Computer_Expand;
                                MyIndex = -12;
                                mystatus = "Computer.png";
                            }

                            if (nodeName == mainw.gls("Eingabegeräte"))
                            {
                                expand_inner = mainw.Eingabegeraete_Expand;
                                MyIndex = -13;
                                mystatus = "Eingabegeraete.png";
                            }

                            if (nodeName == mainw.gls("Grafikkarten"))
                            {
                                expand_inner = mainw.Grafikkarten_Expand;
                                MyIndex = -14;
                                mystatus = "Grafikkarte.png";
                            }

                            if (nodeName == mainw.gls("IDE ATA/ATAPI-Controller"))
                            {
                                expand_inner = mainw.IDEATAATAPIController_Expand;
                                MyIndex = -15;
                                mystatus = "IdeAtaAtapi-Controller.png";
                            }

                            if (nodeName == mainw.gls("IEEE 1394 Bus-Hostcontroller"))
                            {
                                expand_inner = mainw.IEEE1394BusHostcontroller_Expand;
                                MyIndex = -16;
                                mystatus = "IEEE1394Hostcontroller.png";
                            }

                            if (nodeName == mainw.gls("Mäuse und andere Zeigegeräte"))
                            {
                                expand_inner = mainw.MaeuseundandereZeigegeraete_Expand;
                                MyIndex = -17;
                                mystatus = "Mouse.png";
                            }

                            if (nodeName == mainw.gls("Monitore"))
                            {
                                expand_inner = mainw.Monitore_Expand;
                                MyIndex = -18;
                                mystatus = "Monitors.png";
                            }

                            if (nodeName == mainw.gls("Prozessoren"))
                            {
                                expand_inner = mainw.Prozessoren_Expand;
                                MyIndex = -19;
                                mystatus = "CPU.png";
                            }

                            if (nodeName == mainw.gls("Sensoren"))
                            {
                                expand_inner = mainw.Sensoren_Expand;
                                MyIndex = -20;
                                mystatus = "Sensoren.png";
                            }

                            if (nodeName == mainw.gls("Sicherheitsgeräte"))
                            {
                                expand_inner = mainw.Sicherheitsgeraete_Expand;
                                MyIndex = -21;
                                mystatus = "Sicherheitsgeraete.png";
                            }

                            if (nodeName == mainw.gls("Speichertechnologietreiber"))
                            {
                                expand_inner = mainw.Speichertechnologietreiber_Expand;
                                MyIndex = -22;
                                mystatus = "Speichertechnologietreiber.png";
                            }

                            if (nodeName == mainw.gls("Systemgeräte"))
                            {
                                expand_inner = mainw.Systemgeraete_Expand;
                                MyIndex = -23;
                                mystatus = "Systemgeraete.png";
                            }

                            if (nodeName == mainw.gls("Bildverarbeitungsgeräte"))
                            {
                                expand_inner = mainw.Bildverarbeitungsgeraete_Expand;
                                MyIndex = -24;
                                mystatus = "ImagingDevices.png";
                            }

                            if (nodeName == mainw.gls("Diskettenlaufwerkcontroller"))
                            {
                                expand_inner = mainw.Diskettenlaufwerkcontroller_Expand;
                                MyIndex = -25;
                                mystatus = "Diskettenlaufwerkcontroller.png";
                            }

                            if (nodeName == mainw.gls("Diskettenlaufwerke"))
                            {
                                expand_inner = mainw.Diskettenlaufwerke_Expand;
                                MyIndex = -26;
                                mystatus = "FloppyDisk.png";
                            }

                            if (nodeName == mainw.gls("Tastaturen"))
                            {
                                expand_inner = mainw.Tastaturen_Expand;
                                MyIndex = -27;
                                mystatus = "Keyboard.png";
                            }

                            if (nodeName == mainw.gls("Druckwarteschlangen"))
                            {
                                expand_inner = mainw.Druckwarteschlangen_Expand;
                                MyIndex = -28;
                                mystatus = "Druckwarteschlangen.png";
                            }

                            // Printers get their own index, -29, but share the print-queue icon
                            // with the category just above.
                            if (nodeName == mainw.gls("Drucker"))
                            {
                                expand_inner = mainw.Drucker_Expand;
                                MyIndex = -29;
                                mystatus = "Druckwarteschlangen.png";
                            }

                            if (nodeName == mainw.gls("Softwaregeräte"))
                            {
                                expand_inner = mainw.Softwaregeraete_Expand;
                                MyIndex = -30;
                                mystatus = "SoftwareDevices.png";
                            }

                            if (nodeName == mainw.gls("Speichercontroller"))
                            {
                                expand_inner = mainw.Speichercontroller_Expand;
                                MyIndex = -31;
                                mystatus = "Speichercontroller.png";
                            }

                            // This category reuses the generic computer icon, as in the prefix
                            // check.
                            if (nodeName == mainw.gls("WSD Druckprovider"))
                            {
                                expand_inner = mainw.WSDDruckprovider_Expand;
                                MyIndex = -32;
                                mystatus = "DefaultComputerIcon.png";
                            }

                            if (nodeName == mainw.gls("Audioeingänge und -ausgänge"))
                            {
                                expand_inner = mainw.AudioEinAusgaenge_Expand;
                                MyIndex = -33;
                                mystatus = "Audio.png";
                            }

                            // The compared label again ends with a space; the node gets index -34
                            // and the disk-drive icon.
                            if (nodeName == mainw.gls("Speichervolumes "))
                            {
                                expand_inner = mainw.Speichervolumes_Expand;
                                MyIndex = -34;
                                mystatus = "DiskDrives.png";
                            }

                            if (nodeName == mainw.gls("Smartcard-Leser"))
                            {
                                expand_inner = mainw.Smartcardreaders_Expand;
                                MyIndex = -35;
                                mystatus = "Smartcard-Leser.png";
                            }

                            // This and the smart-card filter category below are only created when
                            // hidden devices are shown, since their lines are otherwise dropped at
                            // the top of the loop.
                            if (nodeName == mainw.gls("Nicht-PnP-Treiber"))
                            {
                                expand_inner = mainw.NichtPnPTreiber_Expand;
                                MyIndex = -36;
                                mystatus = "Nicht-PNP-Treiber.png";
                            }

                            if (nodeName == mainw.gls("Smartcardfilter"))
                            {
                                expand_inner = mainw.Smartcardfilter_Expand;
                                MyIndex = -37;
                                mystatus = "Smartcard-Leser.png";
                            }

                            if (nodeName == mainw.gls("Firmware"))
                            {
                                expand_inner = mainw.Firmware_Expand;
                                MyIndex = -38;
                                mystatus = "Firmware.png";
                            }

                            if (nodeName == mainw.gls("SD-Hostadapter"))
                            {
                                expand_inner = mainw.SDHostadapter_Expand;
                                MyIndex = -39;
                                mystatus = "SD-Hostadapter.png";
                            }

                            if (nodeName == mainw.gls("Intel(R) Dynamic Platform and Thermal Framework Manager"))
                            {
                                expand_inner = mainw.IntelDynamicPlatform_Expand;
                                MyIndex = -40;
                                mystatus = "Systemgeraete.png";
                            }

                            if (nodeName == mainw.gls("Kameras"))
                            {
                                expand_inner = mainw.Kameras_Expand;
                                MyIndex = -41;
                                mystatus = "Kameras.png";
                            }

                            if (nodeName == mainw.gls("DAQCard"))
                            {
                                expand_inner = mainw.DAQCard_Expand;
                                MyIndex = -42;
                                mystatus = "Systemgeraete.png";
                            }

                            if (nodeName == mainw.gls("USB-Geräte"))
                            {
                                expand_inner = mainw.USBGeraete_Expand;
                                MyIndex = -43;
                                mystatus = "USB-Controller.png";
                            }

                            if (nodeName == mainw.gls("USB-Connector-Manager"))
                            {
                                expand_inner = mainw.USBConnectorManager_Expand;
                                MyIndex = -44;
                                mystatus = "USB-Controller.png";
                            }

                            if (nodeName == mainw.gls("Softwarekomponenten"))
                            {
                                expand_inner = mainw.Softwarekomponenten_Expand;
                                MyIndex = -45;
                                mystatus = "SoftwareComponents.png";
                            }

                            // The last category with a distinct name; every category index is
                            // negative, which is what the class counter below relies on.
                            if (nodeName == mainw.gls("Systemmanagement-Geräte"))
                            {
                                expand_inner = mainw.SystemmanagementGeraete_Expand;
                                MyIndex = -46;
                                mystatus = "Systemgeraete.png";
                            }

                            if (nodeName == mainw.gls(""))
                            {
                                expand_inner = mainw.Tastaturen_Expand;
                                MyIndex = -47;
                                mystatus = "DefaultComputerIcon.png";
                            }

                            if (nodeName == mainw.gls(""))
                            {
                                expand_inner = mainw.Tastaturen_Expand;
                                MyIndex = -48;
                                mystatus = "DefaultComputerIcon.png";
                            }

                            if (nodeName == mainw.gls(""))
                            {
                                expand_inner = mainw.Tastaturen_Expand;
                                MyIndex = -49;
                                mystatus = "DefaultComputerIcon.png";
                            }

                            if (nodeName == mainw.gls(""))
                            {
                                expand_inner = mainw.Tastaturen_Expand;
                                MyIndex = -50;
                                mystatus = "DefaultComputerIcon.png";
                            }

                            // A name stored earlier in ExpandedMerker forces the node open even
                            // when its category flag or depth says closed; since ClearAll leaves
                            // that list alone, a node opened once comes back open after the tree
                            // is rebuilt.
                            foreach (var merki in ExpandedMerker)
                            {
                                if (merki == nodeName)
                                {
                                    expand_inner = true;
                                }
                            }

                            // Runs after the expansion lookup and the key update, so the key still
                            // holds the original blank text while the label and any entry later
                            // stored in ExpandedMerker use the fallback text; whitespace-only
                            // names count as blank.
                            if (nodeName.Trim() == "")
                            {
                                nodeName = "Unbekanntes Gerät";
                            }

                            // Extracts the category field for filtering: "PC||Monitore||X||0||7"
                            // gives "Monitore". With no delimiter the whole line is used, and with
                            // one delimiter everything after it.
                            var myload = nodeLine;
                            var NurAnzeigen = false;
                            // IndexOf returns -1 when the delimiter is missing, which the two
                            // checks below use to leave myload as it is.
                            var myloadindex = myload.IndexOf("||");
                            if (myloadindex > -1)
                            {
                                myload = myload.Substring(myloadindex + 2);
                                myloadindex = myload.IndexOf("||");
                                if (myloadindex > -1)
                                {
                                    myload = myload.Substring(0, myloadindex);
                                }
                            }

                            // The filter is active unless it is empty or the placeholder text
                            // "filter...", compared without regard to case. While it is active the
                            // filter box is tinted and the filtering flag set, and this repeats
                            // for every uncached part.
                            if (mainw.gl_FilterWord != "" && mainw.gl_FilterWord.ToLower() != "filter...")
                            {
                                var bc = new System.Windows.Media.BrushConverter();
                                mainw.TextBoxFilter.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#FFB2EBFC");

                                mainw.gl_FilteringIsOn = true;
                                // The filter text is split on a single "|", and any piece found in
                                // the category field, ignoring case, lets the part through.
                                // "usb|netz" matches "USB-Controller". Because string.Contains("")
                                // is true, an empty piece, as in "usb||netz", lets everything
                                // through.
                                foreach (var filterstring in mainw.gl_FilterWord.Split('|'))
                                {
                                    if (myload.ToLower().Contains(filterstring.ToLower()))
                                    {
                                        NurAnzeigen = true;
                                    }
                                }
                            }
                            else
                            {
                                // With no active filter every uncached part is shown.
                                NurAnzeigen = true;
                            }

                            // Covers the placeholder text in any letter case; the branch above
                            // already sets the same result for this value.
                            if (mainw.gl_FilterWord.ToLower() == "filter...")
                            {
                                NurAnzeigen = true;
                            }

                            // Skips node creation and also skips the parent and depth update at
                            // the end of the loop body. Since myload is the same for every part of
                            // the line, all remaining uncached parts of the line are dropped as
                            // well, while cached parts before them stay in place.
                            if (NurAnzeigen == false)
                            {
                                continue;
                            }

                            // The new node gets its parent from the loop, the index and icon
                            // chosen above, and the raw status text, for example "22" or "0",
                            // without conversion.
                            node = new Node(parent)
                            {
                                Name = nodeName,
                                IsExpanded = expand_inner,
                                MeinIndex = MyIndex,
                                IconUri = mystatus,
                                MeinStatus = nodeParts[nodeParts.Length - 2]
                            };

                            // Names are appended each time an expanded node is created, repeats
                            // included; the lookup above only asks whether some entry matches, so
                            // repeats do not change the result.
                            if (expand_inner)
                            {
                                ExpandedMerker.Add(nodeName);
                            }

                            // Only the host and the listed category names are cached, so device
                            // leaves are created afresh every time a line reaches them. Feeding
                            // the same lines twice without ClearAll therefore reuses the host and
                            // categories but adds a second copy of every device.
                            if (nodeName == mainw.gls("USB-Controller") ||
                                nodeName == mainw.gls("Netzwerkadapter") || nodeName == mainw.gls("Tragbare Geräte") ||
                                nodeName == mainw.gls("Laufwerke") || nodeName == mainw.gls("DVD/CD-ROM-Laufwerke") ||
                                nodeName == mainw.gls("Akkus") || nodeName == mainw.gls("Andere Geräte") ||
                                nodeName == mainw.gls("Anschlüsse (COM & LPT)") ||
                                nodeName == mainw.gls("Audio-, Video- und Gamecontroller") ||
                                nodeName == mainw.gls("Biometrische Geräte") ||
                                nodeName == mainw.gls("Bluetooth ") || nodeName == mainw.gls("Computer") ||
                                nodeName == mainw.gls("Eingabegeräte") || nodeName == mainw.gls("Grafikkarten") ||
                                nodeName == mainw.gls("IDE ATA/ATAPI-Controller") ||
                                nodeName == mainw.gls("IEEE 1394 Bus-Hostcontroller") ||
                                nodeName == mainw.gls("Mäuse und andere Zeigegeräte") ||
                                nodeName == mainw.gls("Monitore") ||
                                nodeName == mainw.gls("Prozessoren") ||
                                nodeName == mainw.gls("Sensoren") ||
                                nodeName == mainw.gls("Sicherheitsgeräte") ||
                                nodeName == mainw.gls("Speichertechnologietreiber") ||
                                nodeName == mainw.gls("Systemgeräte") ||
                                nodeName == mainw.gls("Bildverarbeitungsgeräte") ||
                                nodeName == mainw.gls("Diskettenlaufwerkcontroller") ||
                                nodeName == mainw.gls("Diskettenlaufwerke") ||
                                nodeName == mainw.gls("Tastaturen") ||
                                nodeName == mainw.gls("Druckwarteschlangen") || nodeName == mainw.gls("Drucker") ||
                                nodeName == mainw.gls("Softwaregeräte") ||
                                nodeName == mainw.gls("Speichercontroller") ||
                                nodeName == mainw.gls("WSD Druckprovider") ||
                                nodeName == mainw.gls("Audioeingänge und -ausgänge") ||
                                nodeName == mainw.gls("Speichervolumes ") ||
                                nodeName == mainw.gls("Smartcard-Leser") || nodeName == mainw.gls("Nicht-PnP-Treiber") ||
                                nodeName == mainw.gls("Smartcardfilter") ||
                                nodeName == mainw.gls("Firmware") || nodeName == mainw.gls("SD-Hostadapter") ||
                                nodeName == mainw.gls("Intel(R) Dynamic Platform and Thermal Framework Manager") ||
                                nodeName == mainw.gls("Kameras") ||
                                nodeName == mainw.gls("DAQCard") ||
                                nodeName == mainw.gls("USB-Geräte") ||
                                nodeName == mainw.gls("USB-Connector-Manager") ||
                                nodeName == mainw.gls("Softwarekomponenten") ||
                                nodeName == mainw.gls("Systemmanagement-Geräte") ||
                                nodeName == mainw.gls("") ||
                                nodeName == mainw.gls("") || nodeName == mainw.gls("") ||
                                nodeName == mainw.hostname)
                            {
                                // Add cannot meet an existing key here, because this branch runs
                                // only after TryGetValue missed for the same key.
                                nodeCache.Add(key, node);

                                // Counts newly created category nodes, skipping the host by a
                                // case-insensitive name comparison and anything without a negative
                                // index. Three new categories in one pass raise the counter by
                                // three; a category found in the cache does not count again.
                                if (nodeName.ToLower() != mainw.hostname.ToLower() && MyIndex < 0)
                                {
                                    mainw.gl_DevicesClassesCounter++;
                                }
                            }

                            // Normally only the first accepted part, the host, has no parent; if
                            // the host part was skipped by the hidden-device test, the next
                            // accepted part becomes a root instead.
                            if (parent != null)
                            {
                                parent.Children.Add(node);
                            }
                            else
                            {
                                mRootNodes.Add(node);
                            }
                        }

                        // Runs for both cached and new nodes, so the next part of the line nests
                        // under this one and depth keeps counting accepted parts.
                        parent = node;
                        depth++;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Empties the cache and the root collection so the next pass starts a fresh tree;
        /// ExpandedMerker and MyIndex are left as they are, so expansion choices survive the
        /// rebuild.
        /// </summary>
        public static void ClearAll()
        {
            var mainw = (MainWindow)Application.Current.MainWindow;
            // Raised before clearing and lowered after the empty catch, so the flag is reset even
            // if clearing throws.
            mainw.gl_TreeViewDontFire = true;
            try
            {
                // The cache is cleared together with the roots; clearing only the roots would let
                // later lines find cached nodes that are no longer in the tree and attach children
                // to them.
                nodeCache.Clear();
                mRootNodes.Clear();
            }
            catch (Exception ex)
            {
            }

            mainw.gl_TreeViewDontFire = false;
        }

        /// <summary>
        /// Stores plain names, not path keys, so two nodes with the same label in different places
        /// share one expansion memory, and opening one reopens the other after a rebuild.
        /// </summary>
        public static List<string> ExpandedMerker = new List<string>();

        /// <summary>
        /// Rebuilds the tree from MainWindow._GroupLines in their stored order; the lines are taken
        /// from that list, and the file on disk is only tested for existence. It does not clear the
        /// tree, so callers that want a fresh tree call ClearAll first to avoid duplicate device
        /// leaves.
        /// </summary>
        public static void ShowAllDevices()
        {
            var mainw = (MainWindow)Application.Current.MainWindow;
            // The path joins localappdata, "\\devices", the instance value, "-", the host name and
            // ".dat"; for instance "1" and host "PC" it ends in "\\devices1-PC.dat". When that
            // file is missing, nothing is added and the counter is not reset.
            if (!System.IO.File.Exists(mainw.localappdata + "\\devices" + mainw.MyInstance + "-" + mainw.hostname + ".dat"))
            {
                return;
            }

            mainw.LabelSwitchingLanguage.Visibility = Visibility.Hidden;
            // Reset before the loop so the counter reflects only category nodes created during
            // this pass, which after a ClearAll means every category in the lines.
            mainw.gl_DevicesClassesCounter = 0;
            // The first line whose host part gets through the filters creates the root node, and
            // every later line reuses it through the cache.
            foreach (var line in MainWindow._GroupLines)
            {
                AddTreeViewItems(line);
            }
        }
    }
}
