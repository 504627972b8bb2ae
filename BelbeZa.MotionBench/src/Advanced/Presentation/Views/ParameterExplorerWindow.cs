/*
 * Shows the parameters of each device from the device service as a tree, and rebuilds the whole
 * tree whenever the device collection changes. Rebuild_tree makes one node per device with a
 * Parameters folder. That folder is filled from database groups through recursive AddGroup, or,
 * under the Record authority, as a flat list of runtime characteristics through AddChars. Every
 * characteristic is filtered against the Authority bit mask in the settings. Nodes that carry a
 * database object are LORREVEX_TreeNodeObject, which the selection and double-click handlers cast
 * back. Typing in the search box colors matching leaves and their ancestor folders.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BelbeZa.MotionBench.Advanced.Presentation.Controls;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Properties;
using LORREVEX;
using LORREVEX.DB;
using LORREVEX.Help;
using LORREVEX.RT;

namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    /// <summary>
    /// With the NonShared creation policy, MEF creates a new window for each import instead of
    /// reusing one instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParameterExplorerWindow : BaseWindow
    {
        private readonly IDeviceService deviceService;
        
        /// <summary>
        /// The order must match the order in which the constructor adds images. Nodes pass
        /// (int)Icons.X as the image index, so DeviceIcon, value 13, selects the fourteenth image
        /// added, "Device".
        /// </summary>
        private enum Icons { DotIcon, CalcIcon, CalcFolderIcon, EventIcon, EventFolderIcon, FolderIcon, ParamIcon, ParamFolderIcon, TableIcon, TableFolderIcon, TextIcon, TextFolderIcon, SignalIcon, DeviceIcon }

        public enum View
        {
            CharacteristicNames = 0,
            Descriptions = 1
        }
        /// <summary>
        /// Read by Rebuild_tree, AddChars and AddGroup when they pick node text, so a change shows
        /// only after the tree is rebuilt.
        /// </summary>
        View view;

        /// <summary>
        /// Owns the context menus and tooltip, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private TreeView treeView1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblSearch;
        private TextBox tbSearch;
        private TableLayoutPanel tableLayoutPanel2;
        private ContextMenuStrip cmsTreeView;
        private ContextMenuStrip cmsView;
        private ToolStripMenuItem tsmiViewName;
        private ToolStripMenuItem tsmiViewDescription;
        private ToolTip toolTip1;

        [ImportingConstructor]
        public ParameterExplorerWindow(IDeviceService deviceService)
        {
            // The service is rejected before InitializeComponent runs or anything is subscribed,
            // so a failed construction leaves no handler attached.
            if (deviceService == null)
            {
                throw new ArgumentNullException();
            }

            this.deviceService = deviceService;

            InitializeComponent();

            // Images must be added in the same order as the Icons enum, because nodes refer to
            // them by index, not by key.
            var icons = new ImageList();
            icons.Images.Add("Dot", Resources.dot);
            icons.Images.Add("Calc", Resources.calc);
            icons.Images.Add("CalcFolder", Resources.calcFolder);
            icons.Images.Add("Event", Resources.eventIcon);
            icons.Images.Add("EventFolder", Resources.eventFolder);
            icons.Images.Add("Folder", Resources.folder);
            icons.Images.Add("Param", Resources.param);
            icons.Images.Add("ParamFolder", Resources.paramFolder);
            icons.Images.Add("Table", Resources.table);
            icons.Images.Add("TableFolder", Resources.tableFolder);
            icons.Images.Add("Text", Resources.text);
            icons.Images.Add("TextFolder", Resources.textFolder);
            icons.Images.Add("Signal", Resources.signal);
            icons.Images.Add("Device", Resources.drive16);
            treeView1.ImageList = icons;

            // Tell the parameter browser to use the new node sorter
            treeView1.TreeViewNodeSorter = new NodeSorter();

            // AddChars sets tooltip text only under Record, so this is the only authority whose
            // tooltips show.
            if (Settings.Default.Authority == MaintenanceAuthority.Record)
            {
                //Display tool tips only for this authority
                treeView1.ShowNodeToolTips = true;
            }
            // The tree is built once before the handler is hooked, so the first display does not
            // wait for a collection change.
            Rebuild_tree();
            
            //Update when devices changed
            ((INotifyCollectionChanged)deviceService.Devices).CollectionChanged += Devices_CollectionChanged;

            // Dispose removes the same handler again. Removing a delegate that is no longer
            // attached does nothing, so whichever runs second is harmless.
            FormClosing += (s, e) =>
                {
                    ((INotifyCollectionChanged)deviceService.Devices).CollectionChanged -= Devices_CollectionChanged;
                };
        }

        /// <summary>
        /// The change details are ignored, and any add, remove or reset rebuilds the whole tree.
        /// Rebuild_tree marshals to the UI thread itself, so this may be raised from any thread.
        /// </summary>
        void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {            
            Rebuild_tree();                
        }

        /// <summary>
        /// A node sorter to sort the nodes of the tree
        /// </summary>
        public class NodeSorter : System.Collections.IComparer
        {
            /// <summary>
            /// Implements the <see cref="System.Collections.IComparer">IComparer</see> interface.
            /// </summary>
            /// 
            /// <param name="x">The first of two objects to compare.</param>
            /// <param name="y">The second of two objects to compare.</param>
            public int Compare(object x, object y)
            {
                // Only AddChars sets Tag, to a characteristic Id under Record. Every tagged node
                // must therefore hold a ProfileId, or the casts below throw.
                var tx = x as TreeNode;
                var ty = y as TreeNode;

                // If both nodes carry a profile id, compare by the ids
                if (tx.Tag != null && ty.Tag != null)
                {
                    ProfileId tag1 = (ProfileId)tx.Tag;
                    ProfileId tag2 = (ProfileId)ty.Tag;

                    // Two tagged nodes sort by profile id. A pair where either node has no tag
                    // falls back to an ordinal-style text comparison below.
                    return tag1.CompareTo(tag2);
                }

                // If either of the tags is null perform
                // a default string comparison of the node texts
                return string.Compare(tx.Text, ty.Text);
            }
        }

        /// <summary>
        /// Rebuilds everything from scratch: clears the nodes, then for each device adds a device
        /// node, its Parameters folder and the ungrouped characteristics, sorts, and expands the
        /// first two levels.
        /// </summary>
        private void Rebuild_tree()
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous, so a caller on a worker thread waits until the rebuild
                // has finished on the UI thread.
                Invoke(new Action(() => Rebuild_tree()));
                return;
            }

            var r = treeView1;
            if (!r.IsDisposed)
                r.Nodes.Clear();

            foreach (var device in deviceService.Devices)
            {
                var dBDevice = device.BaseDevice.dbDevice;

                // The device name serves as both the node key and the node text.
                var dev = r.Nodes.Add(device.Name, device.Name, (int)Icons.DeviceIcon, (int)Icons.DeviceIcon);
                var paramTree = new TreeNode("Parameters", (int)Icons.ParamFolderIcon, (int)Icons.ParamFolderIcon);
                // Outside Record, the folder mirrors the database group hierarchy. Under Record,
                // it is a flat list built from the runtime characteristics.
                if (Settings.Default.Authority != MaintenanceAuthority.Record)
                {
                    // Make a copy of the list so I can loop here and there
                    var grps = new System.Collections.Generic.List<LORREVEX_DBGroup>();
                    grps.AddRange(dBDevice.dbGroups);

                    // Fill the dB group tree from the ALA definition
                    foreach (var grp in grps)
                    {
                        // Skip sub groups
                        if (grp.ParentGroup == null)
                        {
                            // Only top-level groups are passed in. AddGroup recurses into
                            // SubGroups, so each subgroup appears once, under its parent.
                            AddGroup(grp, paramTree);
                        }
                    }
                }
                else
                {
                    // This flat list is followed by the ungrouped database characteristics from
                    // the loop below.
                    AddChars(dBDevice.rtDevice.rtCharacteristics, paramTree);
                }

                // Build nodes for characteristics that are not a part of any group
                foreach (var ch in dBDevice.dbCharacteristics)
                {
                    // A characteristic is shown when its authority mask shares at least one bit
                    // with the current one. For example, setting bits 0b010 against characteristic
                    // bits 0b011 give 0b010, which is nonzero, so it is shown.
                    if (ch.ParentGroups.Count == 0 && (Settings.Default.Authority & ch.Authority) > 0)
                    {
                        string str;
                        // Sets the node text to the characteristic description if the view is the description view
                        if (view == View.Descriptions)
                        {
                            str = ch.Comment;
                        }
                        else
                        {
                            // Sets the node text to the characteristic name
                            str = ch.Name;
                        }
                        // Characteristics get the parameter icon. Anything else, such as a signal,
                        // gets the signal icon.
                        var iconType = ch.IsCharacteristic ? (int)Icons.ParamIcon : (int)Icons.SignalIcon;
                        var treeNode = new LORREVEX_TreeNodeObject(str, ch, iconType);
                        paramTree.Nodes.Add(treeNode);
                    }
                }

                // An empty Parameters folder is left out, but the device node is still shown.
                if (paramTree.Nodes.Count > 0)
                {
                    dev.Nodes.Add(paramTree);
                }

                // Sort the device tree
                r.Sort();

                // Level 2 expands the device node and its direct children, such as the Parameters
                // folder. Deeper folders show but stay collapsed.
                ExpandNodes(dev, 2);
            }
        }

        /// <summary>
        /// Depth is counted from FullPath segments. A device node "D" has 1 segment, so its
        /// children are expanded and recursed into. "D\Parameters" has 2 segments, so it stops
        /// there. A device name containing a backslash counts as extra levels.
        /// </summary>
        public void ExpandNodes(TreeNode parentNode, int level)
        {
            parentNode.Expand();

            if (parentNode.FullPath.Split('\\').Length >= level)
            {
                return;
            }

            foreach (TreeNode node in parentNode.Nodes)
            {
                node.Expand();
                ExpandNodes(node, level);
            }
        }

        /// <summary>
        /// Adds one flat node per runtime characteristic the authority allows, attaching the
        /// underlying database characteristic to each node.
        /// </summary>
        private void AddChars(LORREVEX.DB.LORREVEX_IndexedList<LORREVEX.RT.LORREVEX_RTCharacteristic> rtCharacteristics, TreeNode treeNode)
        {
            foreach (var rt in rtCharacteristics)
            {
                if ((Settings.Default.Authority & rt.dbCharacteristic.Authority) > 0)
                {
                    string str;
                    // Sets the node text to the characteristic description if the view is the description view
                    if (view == View.Descriptions)
                    {
                        str = rt.dbCharacteristic.Comment;
                    }
                    else if (rt.dbCharacteristic.HasProfileParameter)
                    {                    
                        // Profile parameters in name view are shown as the Id's text in
                        // parentheses followed by DisplayedName. Other characteristics fall back
                        // to their comment.
                        str = string.Format(CultureInfo.CurrentCulture, "({0}) {1}", rt.dbCharacteristic.Id, rt.dbCharacteristic.DisplayedName);
                    }
                    else
                    {
                        str = rt.dbCharacteristic.Comment;
                    }
                    var iconType = rt.dbCharacteristic.IsCharacteristic ? (int)Icons.ParamIcon : (int)Icons.SignalIcon;
                    var treeNode1 = new LORREVEX_TreeNodeObject(str, rt.dbCharacteristic, iconType);
                    if (Settings.Default.Authority == MaintenanceAuthority.Record && rt.dbCharacteristic.HasProfileParameter)
                    {
                        // str is reused here only for the tooltip. The node text was already fixed
                        // when the node was constructed. A blank DisplayedDescription is replaced
                        // by the NoDescriptionAvailable resource.
                        str = SercosInterfaceFormatter.DisplayId(rt);
                        str = str + "\n" + (string.IsNullOrWhiteSpace(rt.dbCharacteristic.DisplayedDescription) ? Resources.NoDescriptionAvailable : rt.dbCharacteristic.DisplayedDescription);
                        treeNode1.ToolTipText = str;
                        // This tag is what makes NodeSorter order these nodes by profile id
                        // instead of by text.
                        treeNode1.Tag = rt.dbCharacteristic.Id;
                    }
                    treeNode.Nodes.Add(treeNode1);
                }
            }
        }

        /// <summary>
        /// Builds a folder node for the group, adds its subgroups first and then its allowed
        /// characteristics, and attaches the folder to the parent only if it ended up with
        /// children.
        /// </summary>
        private void AddGroup(LORREVEX_DBGroup group, TreeNode treeNode)
        {
            var treeNode1 = new LORREVEX_TreeNodeObject(group.name, group, (int)Icons.FolderIcon); // Parameters folder
            
            // add sub nodes
            foreach (LORREVEX_DBGroup grp in group.SubGroups)
            {
                AddGroup(grp, treeNode1);
            }

            // add parameters in current groups
            foreach (var dBCharacteristic in group.Characteristics)
            {
                string str;
                // Under Record descriptions are always used regardless of the view; the authority
                // filter applies in both branches.
                if (Settings.Default.Authority == MaintenanceAuthority.Record)
                {
                    // Use descriptions for this authority
                    if ((Settings.Default.Authority & dBCharacteristic.Authority) > 0)
                    {
                        str = dBCharacteristic.Comment;
                        var iconType = dBCharacteristic.IsCharacteristic ? (int)Icons.ParamIcon : (int)Icons.SignalIcon;
                        var treeNode2 = new LORREVEX_TreeNodeObject(str, dBCharacteristic, iconType);
                        treeNode1.Nodes.Add(treeNode2);
                    }
                }
                else
                {
                    // Otherwise use the view settings

                    // Sets the node text to the characteristic description if the view is the description view
                    if (view == View.Descriptions)
                    {
                        str = dBCharacteristic.Comment;
                    }
                    else
                    {
                        // Sets the node text to the characteristic name
                        str = dBCharacteristic.Name;
                    }

                    var iconType = dBCharacteristic.IsCharacteristic ? (int)Icons.ParamIcon : (int)Icons.SignalIcon;
                    var treeNode2 = new LORREVEX_TreeNodeObject(str, dBCharacteristic, iconType);
                    // The node is built even when the authority check fails, and is then simply
                    // discarded.
                    if ((Settings.Default.Authority & dBCharacteristic.Authority) > 0)
                    {
                        treeNode1.Nodes.Add(treeNode2);
                    }
                }
            }

            // A group whose only contents are empty subgroups is dropped too, because those
            // subgroups were never attached.
            if (treeNode1.Nodes.Count > 0)
            {
                treeNode.Nodes.Add(treeNode1);
            }
        }

        /// <summary>
        /// Handles every mouse press: it selects the node under the cursor, routes a left
        /// double-click to the edit dialog, and otherwise starts a drag on a left press.
        /// </summary>
        private void Tree_MouseDown(object sender, MouseEventArgs e)
        {
            var tree = (TreeView)sender;
            var clickedNode = tree.GetNodeAt(e.X, e.Y);

            // This also runs for right clicks, so the context menu acts on the clicked node.
            // Clicking empty space clears the selection.
            tree.SelectedNode = clickedNode;

            // Begin dragging if node isn't null
            if ((clickedNode != null) && (e.Button == MouseButtons.Left))
            {
                if (e.Clicks == 2 && e.Button == MouseButtons.Left && e.Button != MouseButtons.Right)
                {
                    // Returning here keeps a double-click from also starting a drag.
                    TreeView1_MouseDoubleClick(sender, e);
                    return;
                }
                
                // The TreeNode itself is the drag payload, offered only as a copy.
                tree.DoDragDrop(clickedNode, DragDropEffects.Copy);
            }
        }

        private void TreeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The node is taken from SelectedNode, not from the click position, so this relies on
            // Tree_MouseDown having selected it first.
            if((e.Button == MouseButtons.Left))
            {
                // A node that is not an LORREVEX_TreeNodeObject, such as a device or Parameters folder,
                // gives null here, and the exception that follows is caught below.
                var lorrevexNode = treeView1.SelectedNode as LORREVEX_TreeNodeObject;
                try
                {                    
                    // Opens a modal dialog, so the window waits until it is closed.
                    LORREVEX_DB_UI_Utils.Show_DBObj_EditDialog_Modal(lorrevexNode.dbObject);
                }
                catch (Exception err)
                {
                    Console.WriteLine("Exception occurred" + err.Message);
                }
            }
        }   

        /// <summary>
        /// Upper-casing both the query and, later, each node text with the current culture makes
        /// the match case-insensitive.
        /// </summary>
        private void TbSearch_TextChanged(object sender, EventArgs e)
        {
            // search in tree view and highlight some elements        
            MatchTreeNodes(tbSearch.Text.ToUpper(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Goes through the tree highlighting all the nodes that match the searched text
        /// </summary>
        private void MatchTreeNodes(string text)
        {
            // check all nodes bottom up and mark parents as highlight
            foreach (var node in treeView1.Nodes)
            {
                // Only the descendants of each device node are colored. Device nodes themselves
                // keep their color.
                MatchTreeNodes((TreeNode)node, text);
            }
        }

        /// <summary>
        /// Goes through the tree highlighting all the nodes that match the searched text
        /// </summary>  
        private bool MatchTreeNodes(TreeNode tree, string text)
        {
            // Becomes true when any leaf in this subtree matches, and tells the caller whether to
            // highlight this folder.
            var rc = false;
            foreach (TreeNode node in tree.Nodes)
            {
                // Only leaves are tested against the text. A folder is highlighted because of its
                // descendants, never because of its own name. For example, "SPE" matches a leaf
                // "Speed", and the folders above it light up as well.
                if (node.Nodes.Count == 0)
                {
                    // check if matched
                    if (!string.IsNullOrWhiteSpace(text) && node.Text.ToUpper(CultureInfo.CurrentCulture).Contains(text))
                    {
                        rc = true;
                        node.BackColor = Color.Aquamarine;
                    }
                    else
                    {
                        node.BackColor = Color.White;
                    }
                }
                else
                {
                    // check all sub nodes in recursion
                    if (MatchTreeNodes(node, text))
                    {
                        // set back color
                        node.BackColor = Color.Aquamarine;
                        rc = true;
                    }
                    else
                    {
                        node.BackColor = Color.White;
                    }
                }
            }

            return rc;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The shell disposes its windows without closing them, so FormClosing may not have
            // unhooked the device list.
            if (disposing)
            {
                ((INotifyCollectionChanged)deviceService.Devices).CollectionChanged -= Devices_CollectionChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only nodes whose database object implements IMCDHelpInfoProvider update the help
        /// display. Device nodes and the Parameters folder leave it unchanged.
        /// </summary>
        private void TreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {

            var lorrevexNode = ((TreeView)sender).SelectedNode as LORREVEX_TreeNodeObject;
            if (lorrevexNode != null)
            {
                var lorrevexHelpInfoProvider = lorrevexNode.dbObject as IMCDHelpInfoProvider;
                
                    if (lorrevexHelpInfoProvider != null)
                    {
                        Form_LORREVEXHelpDisplay.DisplayItem = lorrevexHelpInfoProvider;
                    }            
            }
        }

        /// <summary>
        /// e.KeyData must equal the combination exactly, so Ctrl+Shift+V matches none of these
        /// cases.
        /// </summary>
        private void TbSearch_KeyUp(object sender, KeyEventArgs e)
        {
            //Support for Ctrl+V, Ctrl+X and Ctrl+C for editig the text..
            switch (e.KeyData)
            {
                case (Keys.V | Keys.Control):
                    (sender as TextBox).Paste();
                    break;
                case (Keys.X | Keys.Control):
                    (sender as TextBox).Cut(); 
                    break;
                case (Keys.C | Keys.Control):
                    (sender as TextBox).Copy(); 
                    break;
            }
        }

        /// <summary>
        /// Entering the window moves focus to the search box, so typing starts a search straight
        /// away.
        /// </summary>
        private void ParameterExplorerWindow_Enter(object sender, EventArgs e)
        {
            tbSearch.Focus();
        }

        /// <summary>
        /// Creates and lays out the controls of the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(ParameterExplorerWindow));
            this.cmsTreeView = new ContextMenuStrip(this.components);
            this.cmsView = new ContextMenuStrip(this.components);
            this.tsmiViewName = new ToolStripMenuItem();
            this.tsmiViewDescription = new ToolStripMenuItem();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.treeView1 = new TreeView();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tbSearch = new TextBox();
            this.lblSearch = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.cmsView.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsTreeView
            // 
            this.cmsTreeView.Name = "cmsTreeView";
            this.cmsTreeView.ShowImageMargin = false;
            this.cmsTreeView.Size = new Size(84, 26);
            // 
            // cmsView
            // 
            this.cmsView.Items.AddRange(new ToolStripItem[] {
                this.tsmiViewName,
                this.tsmiViewDescription});
            this.cmsView.Name = "cmsView";
            this.cmsView.ShowCheckMargin = true;
            this.cmsView.ShowImageMargin = false;
            this.cmsView.Size = new Size(135, 48);
            // 
            // tsmiViewName
            // 
            this.tsmiViewName.Name = "tsmiViewName";
            this.tsmiViewName.Size = new Size(134, 22);
            this.tsmiViewName.Text = "Name";
            // 
            // tsmiViewDescription
            // 
            this.tsmiViewDescription.Name = "tsmiViewDescription";
            this.tsmiViewDescription.Size = new Size(134, 22);
            this.tsmiViewDescription.Text = "Description";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.treeView1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(343, 417);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.ContextMenuStrip = this.cmsTreeView;
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.Location = new Point(3, 33);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(337, 381);
            this.treeView1.TabIndex = 1;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.TreeView1_AfterSelect);
            this.treeView1.MouseDoubleClick += new MouseEventHandler(this.TreeView1_MouseDoubleClick);
            this.treeView1.MouseDown += new MouseEventHandler(this.Tree_MouseDown);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tbSearch, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblSearch, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(337, 24);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // tbSearch
            // 
            this.tbSearch.Dock = DockStyle.Fill;
            this.tbSearch.Location = new Point(53, 3);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new Size(281, 20);
            this.tbSearch.TabIndex = 0;
            this.tbSearch.TextChanged += new EventHandler(this.TbSearch_TextChanged);
            this.tbSearch.KeyUp += new KeyEventHandler(this.TbSearch_KeyUp);
            // 
            // lblSearch
            // 
            this.lblSearch.AutoSize = true;
            this.lblSearch.Dock = DockStyle.Left;
            this.lblSearch.Location = new Point(3, 0);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new Size(44, 24);
            this.lblSearch.TabIndex = 2;
            this.lblSearch.Text = "Search:";
            this.lblSearch.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ParameterExplorerWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(343, 417);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(304, 44);
            this.Name = "ParameterExplorerWindow";
            this.Text = "Parameter Explorer";
            this.Enter += new EventHandler(this.ParameterExplorerWindow_Enter);
            this.cmsView.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }
        
    }
}
