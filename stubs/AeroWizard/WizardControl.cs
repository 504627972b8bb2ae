// Stand-in for AeroWizard.WizardControl (AeroWizard is not served as a package): a page sequence
// with a title, page heading, help link and Back / Next (Finish) / Cancel buttons.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AeroWizard
{
    /// <summary>
    /// The pages of a WizardControl, in the order Next walks them.
    /// </summary>
    public class WizardPageCollection : Collection<WizardPage>
    {
        private readonly WizardControl owner;

        internal WizardPageCollection(WizardControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, WizardPage item)
        {
            base.InsertItem(index, item);
            this.owner.AttachPage(item);
        }

        protected override void RemoveItem(int index)
        {
            WizardPage page = this[index];
            base.RemoveItem(index);
            this.owner.DetachPage(page);
        }
    }

    /// <summary>
    /// Shows one WizardPage at a time. The first page is shown when the control loads. Next raises
    /// the page's Commit and then moves on; Back returns along the pages visited. Finishing or
    /// cancelling closes the form that holds the control, with DialogResult OK or Cancel.
    /// </summary>
    public class WizardControl : UserControl, ISupportInitialize
    {
        private readonly System.Collections.Generic.Stack<WizardPage> history = new System.Collections.Generic.Stack<WizardPage>();
        private readonly PictureBox titleIcon;
        private readonly Label titleLabel;
        private readonly Label headerLabel;
        private readonly Panel contentPanel;
        private readonly LinkLabel helpLink;
        private readonly Panel helpBar;
        private readonly Button backButton;
        private readonly Button nextButton;
        private readonly Button cancelButton;
        private string nextButtonText = "&Next";
        private string finishButtonText = "&Finish";
        private Icon icon;
        private WizardPage selectedPage;

        public WizardControl()
        {
            this.Pages = new WizardPageCollection(this);
            this.Dock = DockStyle.Fill;
            this.BackColor = SystemColors.Window;

            this.contentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(38, 0, 10, 0) };
            this.helpLink = new LinkLabel { Dock = DockStyle.Left, AutoSize = true };
            this.helpLink.LinkClicked += (s, e) => this.selectedPage?.RaiseHelpClicked();
            this.helpBar = new Panel { Dock = DockStyle.Bottom, Height = 22, Padding = new Padding(38, 0, 0, 0), Visible = false };
            this.helpBar.Controls.Add(this.helpLink);

            this.headerLabel = new Label { Dock = DockStyle.Top, Height = 40, Padding = new Padding(38, 8, 0, 0), ForeColor = Color.Navy };
            this.headerLabel.Font = new Font(this.Font.FontFamily, 12F);

            this.titleIcon = new PictureBox { Dock = DockStyle.Left, Width = 28, SizeMode = PictureBoxSizeMode.CenterImage };
            this.titleLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            var titleBar = new Panel { Dock = DockStyle.Top, Height = 30 };
            titleBar.Controls.Add(this.titleLabel);
            titleBar.Controls.Add(this.titleIcon);

            this.backButton = new Button { Text = "< &Back", Width = 80 };
            this.nextButton = new Button { Width = 80 };
            this.cancelButton = new Button { Text = "&Cancel", Width = 80 };
            this.backButton.Click += (s, e) => this.PreviousPage();
            this.nextButton.Click += (s, e) => this.NextPage();
            this.cancelButton.Click += (s, e) => this.Cancel();
            var commandBar = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 44,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(0, 8, 8, 0),
                BackColor = SystemColors.Control,
            };
            commandBar.Controls.Add(this.cancelButton);
            commandBar.Controls.Add(this.nextButton);
            commandBar.Controls.Add(this.backButton);

            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.helpBar);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(titleBar);
            this.Controls.Add(commandBar);
            this.UpdateNavigation(null);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WizardPageCollection Pages { get; private set; }

        [Browsable(false)]
        public WizardPage SelectedPage
        {
            get { return this.selectedPage; }
        }

        public string NextButtonText
        {
            get { return this.nextButtonText; }
            set { this.nextButtonText = value; this.UpdateNavigation(this.selectedPage); }
        }

        public string FinishButtonText
        {
            get { return this.finishButtonText; }
            set { this.finishButtonText = value; this.UpdateNavigation(this.selectedPage); }
        }

        public string Title
        {
            get { return this.titleLabel.Text; }
            set { this.titleLabel.Text = value; }
        }

        public Icon TitleIcon
        {
            get { return this.icon; }
            set
            {
                this.icon = value;
                this.titleIcon.Image = value == null ? null : new Icon(value, 16, 16).ToBitmap();
            }
        }

        void ISupportInitialize.BeginInit()
        {
            this.SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Leaves the current page for nextPage, or for the current page's NextPage, or for the
        /// following page. Unless skipCommit is true the current page's Commit runs first and can
        /// cancel the move. On a finish page (or the last page), with no page given, the wizard
        /// finishes instead.
        /// </summary>
        public void NextPage(WizardPage nextPage = null, bool skipCommit = false)
        {
            WizardPage current = this.selectedPage;
            if (current != null && !skipCommit && !current.RaiseCommit())
            {
                return;
            }

            if (nextPage == null && current != null)
            {
                nextPage = current.NextPage;
                if (nextPage == null && !current.IsFinishPage)
                {
                    int index = this.Pages.IndexOf(current);
                    nextPage = index + 1 < this.Pages.Count ? this.Pages[index + 1] : null;
                }

                if (nextPage == null || current.IsFinishPage)
                {
                    this.Finish();
                    return;
                }
            }

            if (nextPage == null)
            {
                return;
            }

            if (current != null)
            {
                this.history.Push(current);
            }

            this.Select(nextPage, current);
        }

        /// <summary>
        /// Returns to the page shown before the current one; does nothing on the first page.
        /// </summary>
        public void PreviousPage()
        {
            if (this.history.Count > 0)
            {
                this.Select(this.history.Pop(), this.selectedPage);
            }
        }

        internal void AttachPage(WizardPage page)
        {
            page.Owner = this;
            page.Visible = false;
            page.Dock = DockStyle.Fill;
            this.contentPanel.Controls.Add(page);
        }

        internal void DetachPage(WizardPage page)
        {
            page.Owner = null;
            this.contentPanel.Controls.Remove(page);
        }

        /// <summary>
        /// Brings the buttons, heading and help link in line with the shown page.
        /// </summary>
        internal void UpdateNavigation(WizardPage page)
        {
            if (page != this.selectedPage)
            {
                return;
            }

            bool finish = page != null && (page.IsFinishPage || (page.NextPage == null && this.Pages.IndexOf(page) == this.Pages.Count - 1));
            this.nextButton.Text = finish ? this.finishButtonText : this.nextButtonText;
            this.nextButton.Enabled = page != null && page.AllowNext;
            this.backButton.Enabled = page != null && page.AllowBack && this.history.Count > 0;
            this.cancelButton.Visible = page == null || page.ShowCancel;
            this.headerLabel.Text = page?.Text;
            this.helpLink.Text = page?.HelpText;
            this.helpBar.Visible = !string.IsNullOrEmpty(page?.HelpText);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first page is shown, and initialised, only now, so that the form's owner can set
            // it up between construction and showing.
            if (!this.DesignMode && this.selectedPage == null && this.Pages.Count > 0)
            {
                this.history.Clear();
                this.Select(this.Pages[0], null);
            }
        }

        private void Select(WizardPage page, WizardPage previous)
        {
            if (previous != null)
            {
                previous.Visible = false;
            }

            this.selectedPage = page;
            page.Visible = true;
            this.UpdateNavigation(page);
            // Initialize runs last: its handler may move on to another page at once.
            page.RaiseInitialize(previous);
        }

        private void Finish()
        {
            this.CloseForm(DialogResult.OK);
        }

        private void Cancel()
        {
            this.CloseForm(DialogResult.Cancel);
        }

        private void CloseForm(DialogResult result)
        {
            Form form = this.FindForm();
            if (form != null)
            {
                form.DialogResult = result;
                form.Close();
            }
        }
    }
}
