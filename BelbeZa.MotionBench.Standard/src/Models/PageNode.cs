using System;
using System.Collections.ObjectModel;
using System.Drawing;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Standard.Models
{
    /// <summary>
    /// A node of the navigation tree: its text and image, the Page type shown when it is selected
    /// (null for a node without a page of its own), the device it belongs to and its child nodes.
    /// Guid identifies the node in the tree view.
    /// </summary>
    public class PageNode : DataModel
    {
        private string text;
        private Device device;

        public PageNode(string text, Image image, Type type, PageNode[] nodes = null)
        {
            this.text = text;
            this.Image = image;
            this.Type = type;
            this.Nodes = new ReadOnlyCollection<PageNode>(nodes ?? new PageNode[0]);
            this.Guid = Guid.NewGuid();
        }

        public Guid Guid { get; private set; }

        public string Text
        {
            get { return this.text; }

            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }

        public Image Image { get; private set; }

        public Type Type { get; private set; }

        public Device Device
        {
            get { return this.device; }

            set
            {
                if (this.device != value)
                {
                    this.device = value;
                    RaisePropertyChanged("Device");
                }
            }
        }

        public ReadOnlyCollection<PageNode> Nodes { get; private set; }

        public override string ToString()
        {
            return this.text;
        }
    }
}
