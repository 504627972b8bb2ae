// Stand-in for Crownwood.Magic.Docking.Content (Magic library, not served as a package): a control
// managed by the DockingManager, with its title and remembered sizes.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Docking
{
    public class Content
    {
        private string title;
        private Icon icon;
        private Size displaySize;
        private Size floatingSize;
        private Point displayLocation;

        internal Content(DockingManager manager, Control control, string title)
        {
            this.Manager = manager;
            this.Control = control;
            this.title = title;
            this.LastState = State.Floating;
        }

        public delegate void PropChangeHandler(Content obj, Property prop);

        public enum Property
        {
            Title,
            Icon,
            DisplaySize,
            FloatingSize,
            DisplayLocation,
        }

        /// <summary>
        /// Raised after Title, Icon, DisplaySize (docked size), FloatingSize or DisplayLocation
        /// (floating position) took a new value, also when the user resized or moved the window.
        /// </summary>
        public event PropChangeHandler PropertyChanged;

        public Control Control { get; private set; }

        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                this.ParentWindowContent?.UpdateCaption();
                this.OnPropertyChanged(Property.Title);
            }
        }

        public Icon Icon
        {
            get { return this.icon; }
            set
            {
                this.icon = value;
                this.ParentWindowContent?.UpdateCaption();
                this.OnPropertyChanged(Property.Icon);
            }
        }

        /// <summary>
        /// Gets or sets whether hiding the content removes it from the manager and disposes its
        /// control.
        /// </summary>
        public bool CloseOnHide { get; set; }

        public Size DisplaySize
        {
            get { return this.displaySize; }
            set
            {
                if (this.displaySize != value)
                {
                    this.displaySize = value;
                    this.OnPropertyChanged(Property.DisplaySize);
                }
            }
        }

        public Size FloatingSize
        {
            get { return this.floatingSize; }
            set
            {
                if (this.floatingSize != value)
                {
                    this.floatingSize = value;
                    this.OnPropertyChanged(Property.FloatingSize);
                }
            }
        }

        public Point DisplayLocation
        {
            get { return this.displayLocation; }
            set
            {
                if (this.displayLocation != value)
                {
                    this.displayLocation = value;
                    this.OnPropertyChanged(Property.DisplayLocation);
                }
            }
        }

        /// <summary>
        /// Gets the window the content is shown in, or null while it is hidden.
        /// </summary>
        public WindowContent ParentWindowContent { get; internal set; }

        internal DockingManager Manager { get; private set; }

        /// <summary>
        /// Where the content was last shown, used by ShowContent after a hide.
        /// </summary>
        internal State LastState { get; set; }

        internal WindowContent LastWindowContent { get; set; }

        /// <summary>
        /// Readies the control to be shown inside a window: a form loses its own frame.
        /// </summary>
        internal void PrepareControl()
        {
            Form form = this.Control as Form;
            if (form != null && form.TopLevel)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }

            this.Control.Dock = DockStyle.Fill;
            this.Control.Visible = true;
        }

        internal void OnPropertyChanged(Property property)
        {
            this.PropertyChanged?.Invoke(this, property);
        }
    }
}
