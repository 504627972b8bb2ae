using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Standard.Models;

namespace BelbeZa.MotionBench.Models
{
    /// <summary>
    /// Keeps a tree view in step with the page nodes of the navigation service: one tree node per
    /// page node, keyed by the page node's Guid, with the page node as its Tag, its text and
    /// image, and its children. Added and removed page nodes and changed texts follow.
    /// </summary>
    internal class TreeViewBinding
    {
        private readonly TreeView treeView;

        public TreeViewBinding(ReadOnlyObservableCollection<PageNode> pageNodes, TreeView treeView)
        {
            this.treeView = treeView;

            foreach (var pageNode in pageNodes)
            {
                this.treeView.Nodes.Add(CreateTreeNode(pageNode));
            }

            ((INotifyCollectionChanged)pageNodes).CollectionChanged += PageNodes_CollectionChanged;
        }

        private void PageNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The tree is changed on its own thread, and the caller waits, so a node selected
            // right after it is added is found in the tree.
            if (treeView.InvokeRequired)
            {
                treeView.Invoke(new Action(() => PageNodes_CollectionChanged(sender, e)));
                return;
            }

            if (treeView.IsDisposed)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        var treeNode = CreateTreeNode((PageNode)e.NewItems[i]);
                        treeView.Nodes.Insert(e.NewStartingIndex + i, treeNode);
                        treeNode.ExpandAll();
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (PageNode pageNode in e.OldItems)
                    {
                        treeView.Nodes.RemoveByKey(pageNode.Guid.ToString());
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    treeView.Nodes.Clear();
                    foreach (var pageNode in ((ReadOnlyObservableCollection<PageNode>)sender))
                    {
                        treeView.Nodes.Add(CreateTreeNode(pageNode));
                    }
                    break;
            }
        }

        private TreeNode CreateTreeNode(PageNode pageNode)
        {
            var treeNode = new TreeNode(pageNode.Text) { Name = pageNode.Guid.ToString(), Tag = pageNode };

            // Nodes without an image keep the tree's default image.
            if (pageNode.Image != null && treeView.ImageList != null)
            {
                treeView.ImageList.Images.Add(pageNode.Image);
                treeNode.ImageIndex = treeView.ImageList.Images.Count - 1;
                treeNode.SelectedImageIndex = treeNode.ImageIndex;
            }

            pageNode.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Text" && treeNode.TreeView != null)
                {
                    if (treeView.InvokeRequired)
                    {
                        treeView.BeginInvoke(new Action(() => treeNode.Text = pageNode.Text));
                    }
                    else
                    {
                        treeNode.Text = pageNode.Text;
                    }
                }
            };

            treeNode.Nodes.AddRange(pageNode.Nodes.Select(CreateTreeNode).ToArray());
            return treeNode;
        }
    }
}
