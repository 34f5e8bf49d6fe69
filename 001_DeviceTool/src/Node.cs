/*
 * Observable node of the device tree. The properties that raise PropertyChanged (name, icon,
 * children, expansion, Header and OpenZip) let a bound tree follow changes, while MeinIndex,
 * MeinStatus and MyHeader are plain data. MainWindow reads MeinIndex as a device number above 0,
 * the root at 0 or a category below 0, and MeinStatus as the device's status text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DeviceTool
{
    /// <summary>
    /// A node that represents a node in a node structure similar to a TreeViewControl.
    /// </summary>
    public class Node : INotifyPropertyChanged
    {
        string fName;
        public string Name
        {
            get { return fName; }
            set { fName = value; Notify("Name"); }
        }

        /// <summary>
        /// Set by the constructors; changing it raises no notification.
        /// </summary>
        public int MeinIndex
        {
            get;
            set;
        }

        public string MeinStatus
        {
            get;
            set;
        }

        public string MyHeader
        {
            get;
            set;
        }


        private string fIconUri;
        public string IconUri
        {
            get { return fIconUri; }
            set { fIconUri = value; Notify("IconUri"); }
        }

        /// <summary>
        /// Replacing the list through the setter does not update the children's Parent; only the
        /// constructors do that.
        /// </summary>
        private IList<Node> fChildren;
        public IList<Node> Children
        {
            get { return fChildren; }
            set { fChildren = value; Notify("Children"); }

        }

        

        /// <summary>
        /// Set only by the constructors: directly by Node(Node), or on each child through
        /// SetParentForChildNodes.
        /// </summary>
        public Node Parent { get; private set; }

        private bool fIsExpanded;
        public bool IsExpanded
        {
            get { return fIsExpanded; }
            set { fIsExpanded = value; Notify("IsExpanded"); }
        }

        /// <summary>
        /// Creates a node under parent with an empty child list. OpenZip starts true in every
        /// constructor.
        /// </summary>
        public Node(Node parent)
        {
            this.OpenZip = true;
            this.Parent = parent;
            this.fChildren = new ObservableCollection<Node>();
        }

        public Node(string name, string iconuri, IList<Node> children, int zindex, string zstatus)
        {
            this.OpenZip = true;
            this.Name = name;
            this.IconUri = iconuri;
            this.fChildren = children;
            this.MeinIndex = zindex;
            this.MeinStatus = zstatus;
            SetParentForChildNodes();
        }

        /// <summary>
        /// Builds a node from a group: MyHeader takes the group's parent name, and Name stays null.
        /// </summary>
        public Node(MainWindow.Computergroup fol, string iconuri, IList<Node> children, int zindex, string zstatus)
        {
            this.OpenZip = true;
 
            this.IconUri = iconuri;
            this.fChildren = children;
            this.MyHeader = fol.ParentName;
            this.MeinIndex = zindex;
            this.MeinStatus = zstatus;
            SetParentForChildNodes();
        }

        private string fHeader;
        public string Header
        {
            get { return fHeader; }
            set
            {
                // Notifies only on an actual change, unlike Name and IconUri, which notify on
                // every set.
                if (fHeader != value)
                {
                    fHeader = value;
                    Notify("Header");
                }
            }
        }

        private bool fOpenZip;
        public bool OpenZip
        {
            get { return fOpenZip; }

            set
            {
                if (fOpenZip != value)
                {
                    fOpenZip = value;
                    Notify("OpenZip");
                }
            }
        }


        /// <summary>
        /// A null child list is allowed and leaves nothing to do.
        /// </summary>
        private void SetParentForChildNodes()
        {
            if (this.fChildren != null)
            {
                foreach (Node child in fChildren)
                {
                    child.Parent = this;
                }
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed on
        /// another thread cannot null it between the check and the call.
        /// </summary>
        private void Notify(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
