// Stand-in for Crownwood.Magic.Docking.DockingManager (Magic library, not served as a package):
// docks contents along the edges of a host form or floats them, and saves/restores that layout.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// Places contents in tabbed windows docked to the host's edges (inside the host's tool, menu
    /// and status bars, outside its filling control such as the MDI client) or in floating tool
    /// forms owned by the host.
    /// </summary>
    public class DockingManager
    {
        private readonly ContainerControl container;
        private readonly List<WindowContent> windows = new List<WindowContent>();
        private Control outerControl;
        private Color resizeBarColor = SystemColors.Control;
        private Color activeColor = SystemColors.ActiveCaption;
        private Color backColor = SystemColors.Control;

        public DockingManager(ContainerControl container, VisualStyle vs)
        {
            this.container = container;
            this.Style = vs;
            this.Contents = new ContentCollection(this);
        }

        public ContentCollection Contents { get; private set; }

        /// <summary>
        /// Gets or sets the host control that docked windows always stay inside of.
        /// </summary>
        public Control OuterControl
        {
            get { return this.outerControl; }
            set { this.outerControl = value; this.KeepInsideOuterControl(); }
        }

        public Color ResizeBarColor
        {
            get { return this.resizeBarColor; }
            set { this.resizeBarColor = value; this.ApplyColors(); }
        }

        /// <summary>
        /// Gets or sets the caption colour of the window that holds the focus.
        /// </summary>
        public Color ActiveColor
        {
            get { return this.activeColor; }
            set { this.activeColor = value; this.ApplyColors(); }
        }

        public Color BackColor
        {
            get { return this.backColor; }
            set { this.backColor = value; this.ApplyColors(); }
        }

        internal VisualStyle Style { get; private set; }

        /// <summary>
        /// Shows the content in a new window with the given state. A docked window takes the
        /// content's DisplaySize, a floating one its FloatingSize and DisplayLocation.
        /// </summary>
        public WindowContent AddContentWithState(Content content, State state)
        {
            this.Detach(content);
            WindowContent window = this.CreateWindow(
                state,
                state == State.Floating ? content.FloatingSize : content.DisplaySize,
                content.DisplayLocation);
            window.AddContent(content);
            this.ShowWindow(window);
            return window;
        }

        /// <summary>
        /// Shows the content as another tab of an existing window.
        /// </summary>
        public WindowContent AddContentToWindowContent(Content content, WindowContent windowContent)
        {
            this.Detach(content);
            windowContent.AddContent(content);
            this.ShowWindow(windowContent);
            return windowContent;
        }

        /// <summary>
        /// Shows a content and brings its tab to the front; a hidden one returns to the window it
        /// was hidden from.
        /// </summary>
        public void ShowContent(Content content)
        {
            if (content.ParentWindowContent == null)
            {
                WindowContent window = content.LastWindowContent;
                if (window == null || !this.windows.Contains(window))
                {
                    window = this.CreateWindow(
                        content.LastState,
                        content.LastState == State.Floating ? content.FloatingSize : content.DisplaySize,
                        content.DisplayLocation);
                }

                content.LastWindowContent = null;
                window.AddContent(content);
            }

            this.ShowWindow(content.ParentWindowContent);
            content.ParentWindowContent.SelectContent(content);
        }

        /// <summary>
        /// Writes the layout (each window's state, size, position and contents by title) as XML
        /// text without a declaration, in the given encoding.
        /// </summary>
        public byte[] SaveConfigToArray(Encoding encoding)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                writer.WriteStartElement("DockingConfig");
                foreach (WindowContent window in this.WindowsInLayoutOrder())
                {
                    List<Content> held = window.Contents.Concat(this.Contents.Where(c => c.ParentWindowContent == null && c.LastWindowContent == window)).ToList();
                    if (held.Count == 0)
                    {
                        continue;
                    }

                    bool floating = window.State == State.Floating;
                    Rectangle bounds = floating ? new Rectangle(window.FloatingForm.Location, window.FloatingForm.ClientSize) : new Rectangle(Point.Empty, window.Size);
                    writer.WriteStartElement("Window");
                    writer.WriteAttributeString("State", window.State.ToString());
                    writer.WriteAttributeString("Visible", XmlConvert.ToString(window.Contents.Count > 0));
                    writer.WriteAttributeString("Selected", window.SelectedContent?.Title ?? string.Empty);
                    WriteRectangle(writer, string.Empty, bounds);
                    foreach (Content content in held)
                    {
                        writer.WriteStartElement("Content");
                        writer.WriteAttributeString("Title", content.Title);
                        writer.WriteAttributeString("Visible", XmlConvert.ToString(content.ParentWindowContent == window));
                        WriteRectangle(writer, "Display", new Rectangle(content.DisplayLocation, content.DisplaySize));
                        WriteRectangle(writer, "Floating", new Rectangle(Point.Empty, content.FloatingSize));
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            return encoding.GetBytes(text.ToString());
        }

        /// <summary>
        /// Restores a layout written by SaveConfigToArray. Contents are matched by title; contents
        /// the layout does not name stay where they are. Trailing zero bytes are ignored.
        /// </summary>
        public void LoadConfigFromArray(byte[] data)
        {
            Encoding encoding = data.Length > 1 && data[1] == 0 ? Encoding.Unicode : Encoding.UTF8;
            string text = encoding.GetString(data).Trim('\0', '\uFEFF', ' ', '\t', '\r', '\n');
            var document = new XmlDocument();
            document.LoadXml(text);

            var placed = new HashSet<Content>();
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Window"))
            {
                var held = new List<KeyValuePair<Content, XmlElement>>();
                foreach (XmlElement contentElement in element.SelectNodes("Content"))
                {
                    string title = contentElement.GetAttribute("Title");
                    Content content = this.Contents.FirstOrDefault(c => !placed.Contains(c) && c.Title == title);
                    if (content != null)
                    {
                        placed.Add(content);
                        held.Add(new KeyValuePair<Content, XmlElement>(content, contentElement));
                    }
                }

                if (held.Count == 0)
                {
                    continue;
                }

                State state = (State)Enum.Parse(typeof(State), element.GetAttribute("State"));
                Rectangle bounds = ReadRectangle(element, string.Empty);
                foreach (KeyValuePair<Content, XmlElement> pair in held)
                {
                    this.Detach(pair.Key);
                    Rectangle display = ReadRectangle(pair.Value, "Display");
                    pair.Key.DisplaySize = display.Size;
                    pair.Key.DisplayLocation = display.Location;
                    pair.Key.FloatingSize = ReadRectangle(pair.Value, "Floating").Size;
                }

                WindowContent window = this.CreateWindow(state, bounds.Size, bounds.Location);
                foreach (KeyValuePair<Content, XmlElement> pair in held)
                {
                    if (XmlConvert.ToBoolean(pair.Value.GetAttribute("Visible")))
                    {
                        window.AddContent(pair.Key);
                    }
                    else
                    {
                        pair.Key.LastWindowContent = window;
                        pair.Key.LastState = state;
                    }
                }

                string selected = element.GetAttribute("Selected");
                Content front = window.Contents.FirstOrDefault(c => c.Title == selected);
                if (front != null)
                {
                    window.SelectContent(front);
                }

                if (window.Contents.Count > 0)
                {
                    this.ShowWindow(window);
                }
            }
        }

        /// <summary>
        /// Hides a content; with CloseOnHide it is removed from the manager and its control
        /// disposed.
        /// </summary>
        internal void HideContent(Content content)
        {
            WindowContent window = content.ParentWindowContent;
            if (window == null)
            {
                return;
            }

            if (content.CloseOnHide)
            {
                this.Contents.Remove(content);
                content.Control.Dispose();
                return;
            }

            window.RemoveContent(content);
            content.LastWindowContent = window;
            content.LastState = window.State;
            this.ReleaseIfUnused(window);
        }

        /// <summary>
        /// Takes a content out of the window it is shown in or remembered for.
        /// </summary>
        internal void Detach(Content content)
        {
            WindowContent window = content.ParentWindowContent ?? content.LastWindowContent;
            content.LastWindowContent = null;
            if (content.ParentWindowContent != null)
            {
                content.LastState = window.State;
                window.RemoveContent(content);
            }

            if (window != null)
            {
                this.ReleaseIfUnused(window);
            }
        }

        private static void WriteRectangle(XmlWriter writer, string prefix, Rectangle rectangle)
        {
            writer.WriteAttributeString(prefix + "X", XmlConvert.ToString(rectangle.X));
            writer.WriteAttributeString(prefix + "Y", XmlConvert.ToString(rectangle.Y));
            writer.WriteAttributeString(prefix + "Width", XmlConvert.ToString(rectangle.Width));
            writer.WriteAttributeString(prefix + "Height", XmlConvert.ToString(rectangle.Height));
        }

        private static Rectangle ReadRectangle(XmlElement element, string prefix)
        {
            return new Rectangle(
                XmlConvert.ToInt32(element.GetAttribute(prefix + "X")),
                XmlConvert.ToInt32(element.GetAttribute(prefix + "Y")),
                XmlConvert.ToInt32(element.GetAttribute(prefix + "Width")),
                XmlConvert.ToInt32(element.GetAttribute(prefix + "Height")));
        }

        private static DockStyle ToDockStyle(State state)
        {
            switch (state)
            {
                case State.DockTop:
                    return DockStyle.Top;
                case State.DockBottom:
                    return DockStyle.Bottom;
                case State.DockLeft:
                    return DockStyle.Left;
                default:
                    return DockStyle.Right;
            }
        }

        /// <summary>
        /// Docked windows from the outermost inwards, then the floating ones.
        /// </summary>
        private IEnumerable<WindowContent> WindowsInLayoutOrder()
        {
            var docked = this.windows.Where(w => w.State != State.Floating)
                .OrderByDescending(w => this.container.Controls.GetChildIndex(w));
            return docked.Concat(this.windows.Where(w => w.State == State.Floating)).ToList();
        }

        private WindowContent CreateWindow(State state, Size size, Point location)
        {
            var window = new WindowContentTabbed(this, state);
            this.windows.Add(window);
            if (state == State.Floating)
            {
                var form = new Form
                {
                    FormBorderStyle = FormBorderStyle.SizableToolWindow,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual,
                    ClientSize = size.Width > 0 && size.Height > 0 ? size : new Size(300, 250),
                };

                // In an MDI host a floating window is one of its MDI children, so the form of a
                // content finds the host as its form's parent form; elsewhere the host owns it.
                Form host = this.container.FindForm();
                if (host != null && host.IsMdiContainer)
                {
                    form.MdiParent = host;
                }
                else
                {
                    form.Owner = host;
                }

                form.Location = location != Point.Empty ? location : this.DefaultFloatingLocation(form.Size);
                window.Dock = DockStyle.Fill;
                window.FloatingForm = form;
                form.Controls.Add(window);
                form.LocationChanged += (s, e) =>
                {
                    if (form.Visible)
                    {
                        window.Contents.ForEach(c => c.DisplayLocation = form.Location);
                    }
                };
                form.ClientSizeChanged += (s, e) =>
                {
                    if (form.Visible)
                    {
                        window.Contents.ForEach(c => c.FloatingSize = form.ClientSize);
                    }
                };
                form.FormClosing += (s, e) =>
                {
                    // Closing the frame hides its contents; the window is kept for ShowContent.
                    if (e.CloseReason == CloseReason.UserClosing)
                    {
                        e.Cancel = true;
                        window.Contents.ToList().ForEach(this.HideContent);
                    }
                };
            }
            else
            {
                window.Dock = ToDockStyle(state);
                bool sideways = state == State.DockLeft || state == State.DockRight;
                if (sideways)
                {
                    window.Width = size.Width > 0 ? size.Width : 200;
                }
                else
                {
                    window.Height = size.Height > 0 ? size.Height : 150;
                }

                var bar = new Splitter { Dock = window.Dock, MinSize = 40 };
                bar.SplitterMoved += (s, e) => window.Contents.ForEach(c => c.DisplaySize = window.Size);
                window.ResizeBar = bar;
                window.Visible = false;
                bar.Visible = false;
                this.container.Controls.Add(window);
                this.container.Controls.Add(bar);

                // Docked windows are laid out after every other edge-docked control (so inside
                // them) and before the filling control; the newest is innermost.
                this.container.Controls.SetChildIndex(window, 0);
                this.container.Controls.SetChildIndex(bar, 0);
                foreach (Control fill in this.container.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Fill).ToList())
                {
                    this.container.Controls.SetChildIndex(fill, 0);
                }

                this.KeepInsideOuterControl();
            }

            window.ApplyColors();
            return window;
        }

        private Point DefaultFloatingLocation(Size size)
        {
            Form form = this.container.FindForm();
            MdiClient client = form != null && form.IsMdiContainer ? form.Controls.OfType<MdiClient>().FirstOrDefault() : null;
            if (client != null)
            {
                // An MDI child is placed in the client area of the MDI client.
                return new Point(Math.Max(0, (client.ClientSize.Width - size.Width) / 2), Math.Max(0, (client.ClientSize.Height - size.Height) / 2));
            }

            Rectangle host = this.container.RectangleToScreen(this.container.ClientRectangle);
            return new Point(host.X + Math.Max(0, (host.Width - size.Width) / 2), host.Y + Math.Max(0, (host.Height - size.Height) / 2));
        }

        private void ShowWindow(WindowContent window)
        {
            if (window.FloatingForm != null)
            {
                if (!window.FloatingForm.Visible)
                {
                    window.FloatingForm.Show();
                }
            }
            else
            {
                window.Visible = true;
                window.ResizeBar.Visible = true;
            }
        }

        /// <summary>
        /// An empty window is hidden while a hidden content still belongs to it, else removed.
        /// </summary>
        private void ReleaseIfUnused(WindowContent window)
        {
            if (window.Contents.Count > 0)
            {
                return;
            }

            bool remembered = this.Contents.Any(c => c.ParentWindowContent == null && c.LastWindowContent == window);
            if (window.FloatingForm != null)
            {
                window.FloatingForm.Hide();
            }
            else
            {
                window.Visible = false;
                window.ResizeBar.Visible = false;
            }

            if (!remembered)
            {
                this.windows.Remove(window);
                if (window.FloatingForm != null)
                {
                    window.FloatingForm.Dispose();
                }
                else
                {
                    this.container.Controls.Remove(window);
                    this.container.Controls.Remove(window.ResizeBar);
                    window.ResizeBar.Dispose();
                    window.Dispose();
                }
            }
        }

        /// <summary>
        /// Moves the outer control behind the docked windows if it is not already, so that they
        /// are laid out inside it.
        /// </summary>
        private void KeepInsideOuterControl()
        {
            if (this.outerControl == null || this.outerControl.Parent != this.container)
            {
                return;
            }

            Control.ControlCollection controls = this.container.Controls;
            int outer = controls.GetChildIndex(this.outerControl);
            if (this.windows.Any(w => w.State != State.Floating && controls.GetChildIndex(w) > outer))
            {
                controls.SetChildIndex(this.outerControl, controls.Count - 1);
            }
        }

        private void ApplyColors()
        {
            this.windows.ForEach(w => w.ApplyColors());
        }
    }
}
