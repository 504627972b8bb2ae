// Stand-in for AeroWizard.WizardPage and its event arguments (AeroWizard is not served as a
// package): one page of a WizardControl, with the members the program's wizards call.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AeroWizard
{
    /// <summary>
    /// Arguments of WizardPage.Commit. Setting Cancel keeps the wizard on the page.
    /// </summary>
    public class WizardPageConfirmEventArgs : EventArgs
    {
        public WizardPageConfirmEventArgs(WizardPage page)
        {
            this.Page = page;
        }

        public bool Cancel { get; set; }

        public WizardPage Page { get; private set; }
    }

    /// <summary>
    /// Arguments of WizardPage.Initialize. PreviousPage is the page that was left to show this
    /// one (on Back, the later page), or null for the first page shown.
    /// </summary>
    public class WizardPageInitEventArgs : WizardPageConfirmEventArgs
    {
        public WizardPageInitEventArgs(WizardPage page, WizardPage previousPage)
            : base(page)
        {
            this.PreviousPage = previousPage;
        }

        public WizardPage PreviousPage { get; private set; }
    }

    /// <summary>
    /// A page of a wizard. Its Text is shown as the page heading, and changes to its navigation
    /// settings update the wizard's buttons at once.
    /// </summary>
    [DefaultEvent("Commit")]
    public class WizardPage : Panel
    {
        private bool allowNext = true;
        private bool allowBack = true;
        private bool showCancel = true;
        private bool isFinishPage;
        private string helpText;

        public event EventHandler<WizardPageInitEventArgs> Initialize;

        public event EventHandler<WizardPageConfirmEventArgs> Commit;

        public event EventHandler HelpClicked;

        [DefaultValue(true)]
        public bool AllowNext
        {
            get { return this.allowNext; }
            set { this.allowNext = value; this.OnNavigationChanged(); }
        }

        [DefaultValue(true)]
        public bool AllowBack
        {
            get { return this.allowBack; }
            set { this.allowBack = value; this.OnNavigationChanged(); }
        }

        [DefaultValue(true)]
        public bool ShowCancel
        {
            get { return this.showCancel; }
            set { this.showCancel = value; this.OnNavigationChanged(); }
        }

        /// <summary>
        /// Gets or sets whether Next on this page finishes the wizard.
        /// </summary>
        [DefaultValue(false)]
        public bool IsFinishPage
        {
            get { return this.isFinishPage; }
            set { this.isFinishPage = value; this.OnNavigationChanged(); }
        }

        /// <summary>
        /// Gets or sets the text of the help link shown under the page; empty hides the link.
        /// </summary>
        [DefaultValue(null)]
        public string HelpText
        {
            get { return this.helpText; }
            set { this.helpText = value; this.OnNavigationChanged(); }
        }

        /// <summary>
        /// Gets or sets the page Next goes to; null means the following page in the collection.
        /// </summary>
        [DefaultValue(null)]
        public WizardPage NextPage { get; set; }

        internal WizardControl Owner { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.OnNavigationChanged();
        }

        internal void RaiseInitialize(WizardPage previousPage)
        {
            this.Initialize?.Invoke(this, new WizardPageInitEventArgs(this, previousPage));
        }

        internal bool RaiseCommit()
        {
            var e = new WizardPageConfirmEventArgs(this);
            this.Commit?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaiseHelpClicked()
        {
            this.HelpClicked?.Invoke(this, EventArgs.Empty);
        }

        private void OnNavigationChanged()
        {
            if (this.Owner != null)
            {
                this.Owner.UpdateNavigation(this);
            }
        }
    }
}
