// Stand-in for Crownwood.Magic.Docking.WindowContent and WindowContentTabbed (Magic library, not
// served as a package): a docked or floating window that holds contents, one tab each.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// A window of the DockingManager: docked to an edge of the host with a resize bar, or in a
    /// floating tool form.
    /// </summary>
    public abstract class WindowContent : Panel
    {
        internal WindowContent(DockingManager manager, State state)
        {
            this.Manager = manager;
            this.State = state;
        }

        internal DockingManager Manager { get; private set; }

        internal State State { get; private set; }

        /// <summary>
        /// The contents shown in this window, in tab order.
        /// </summary>
        internal List<Content> Contents { get; } = new List<Content>();

        /// <summary>
        /// The bar that resizes a docked window; null for a floating one.
        /// </summary>
        internal Splitter ResizeBar { get; set; }

        /// <summary>
        /// The form that holds a floating window; null for a docked one.
        /// </summary>
        internal Form FloatingForm { get; set; }

        internal abstract Content SelectedContent { get; }

        internal abstract void AddContent(Content content);

        internal abstract void RemoveContent(Content content);

        internal abstract void SelectContent(Content content);

        internal abstract void UpdateCaption();

        internal abstract void ApplyColors();
    }

    /// <summary>
    /// A WindowContent that shows its contents as tabs under a caption with a close button.
    /// </summary>
    public class WindowContentTabbed : WindowContent
    {
        private readonly Panel caption;
        private readonly Label captionText;
        private readonly TabControl tabControl;
        private readonly Dictionary<Content, TabPage> pages = new Dictionary<Content, TabPage>();
        private bool active;

        internal WindowContentTabbed(DockingManager manager, State state)
            : base(manager, state)
        {
            this.tabControl = new TabControl { Dock = DockStyle.Fill };
            this.tabControl.SelectedIndexChanged += (s, e) => this.UpdateCaption();

            this.captionText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
            var close = new Label { Text = "X", Dock = DockStyle.Right, Width = 20, TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand };
            close.Click += (s, e) =>
            {
                Content selected = this.SelectedContent;
                if (selected != null)
                {
                    this.Manager.HideContent(selected);
                }
            };
            // A floating window shows the caption in its frame, whose close box hides the contents.
            this.caption = new Panel { Dock = DockStyle.Top, Height = 20, Visible = state != State.Floating };
            this.caption.Controls.Add(this.captionText);
            this.caption.Controls.Add(close);

            if (manager.Style == VisualStyle.IDE)
            {
                this.tabControl.Alignment = TabAlignment.Bottom;
            }
            else
            {
                this.BorderStyle = BorderStyle.Fixed3D;
            }

            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.caption);
            this.ApplyColors();
        }

        internal override Content SelectedContent
        {
            get
            {
                TabPage page = this.tabControl.SelectedTab;
                return this.Contents.Find(c => this.pages[c] == page);
            }
        }

        /// <summary>
        /// Selects the tab of the given content, if this window holds it.
        /// </summary>
        public void BringContentToFront(Content content)
        {
            this.SelectContent(content);
        }

        internal override void SelectContent(Content content)
        {
            if (this.Contents.Contains(content))
            {
                this.tabControl.SelectedTab = this.pages[content];
                this.UpdateCaption();
            }
        }

        internal override void AddContent(Content content)
        {
            content.PrepareControl();
            var page = new TabPage(content.Title);
            page.Controls.Add(content.Control);
            this.pages.Add(content, page);
            this.Contents.Add(content);
            content.ParentWindowContent = this;
            this.tabControl.TabPages.Add(page);
            this.SelectContent(content);
        }

        internal override void RemoveContent(Content content)
        {
            TabPage page = this.pages[content];
            this.pages.Remove(content);
            this.Contents.Remove(content);
            content.ParentWindowContent = null;
            if (!content.Control.IsDisposed)
            {
                page.Controls.Remove(content.Control);
            }

            this.tabControl.TabPages.Remove(page);
            page.Dispose();
            this.UpdateCaption();
        }

        internal override void UpdateCaption()
        {
            foreach (KeyValuePair<Content, TabPage> pair in this.pages)
            {
                pair.Value.Text = pair.Key.Title;
            }

            Content selected = this.SelectedContent;
            this.captionText.Text = selected == null ? string.Empty : selected.Title;
            if (this.FloatingForm != null)
            {
                this.FloatingForm.Text = this.captionText.Text;
                if (selected != null && selected.Icon != null)
                {
                    this.FloatingForm.Icon = selected.Icon;
                }
            }
        }

        internal override void ApplyColors()
        {
            this.BackColor = this.Manager.BackColor;
            this.caption.BackColor = this.active ? this.Manager.ActiveColor : SystemColors.InactiveCaption;
            this.captionText.ForeColor = this.active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
            if (this.ResizeBar != null)
            {
                this.ResizeBar.BackColor = this.Manager.ResizeBarColor;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.active = true;
            this.ApplyColors();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            this.active = false;
            this.ApplyColors();
        }
    }
}
