// Stand-in for the Magic library's ContentCollection (Crownwood Magic, not served as a package):
// the contents of a DockingManager.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Crownwood.Magic.Docking
{
    public class ContentCollection : IEnumerable<Content>
    {
        private readonly DockingManager manager;
        private readonly List<Content> items = new List<Content>();

        internal ContentCollection(DockingManager manager)
        {
            this.manager = manager;
        }

        public int Count => this.items.Count;

        public Content this[int index] => this.items[index];

        /// <summary>
        /// Creates a hidden content for the control; AddContentWithState or ShowContent shows it.
        /// A content whose control is disposed leaves the collection.
        /// </summary>
        public Content Add(Control control, string title)
        {
            var content = new Content(this.manager, control, title);
            this.items.Add(content);
            control.Disposed += this.Control_Disposed;
            return content;
        }

        /// <summary>
        /// Takes the content out of its window and out of the manager; its control is kept.
        /// </summary>
        public void Remove(Content content)
        {
            if (this.items.Remove(content))
            {
                content.Control.Disposed -= this.Control_Disposed;
                this.manager.Detach(content);
            }
        }

        public void Clear()
        {
            for (int i = this.items.Count - 1; i >= 0; i--)
            {
                this.Remove(this.items[i]);
            }
        }

        public IEnumerator<Content> GetEnumerator() => this.items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.items.GetEnumerator();

        private void Control_Disposed(object sender, System.EventArgs e)
        {
            Content content = this.items.Find(c => c.Control == sender);
            if (content != null)
            {
                this.Remove(content);
            }
        }
    }
}
