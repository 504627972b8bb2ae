using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Forms;

using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Properties;

namespace BelbeZa.MotionBench.Common.Applications.Controllers
{
    /// <summary>
    /// Joins the options service to the user settings: the authority and the developer mode come
    /// from the settings at start, an authority set on the service is stored in the settings, and
    /// the service's commands open the options dialog and set the defaults again.
    /// </summary>
    [Export]
    internal class OptionsController
    {
        private readonly OptionsService optionsService;
        private readonly DelegateCommand openCommand;
        private readonly DelegateCommand setDefaultsCommand;

        [ImportingConstructor]
        public OptionsController(OptionsService optionsService)
        {
            this.optionsService = optionsService;
            this.openCommand = new DelegateCommand(Open);
            this.setDefaultsCommand = new DelegateCommand(SetDefaults);
        }

        /// <summary>
        /// Reads the options from the settings; a corrupt user settings file throws here, before
        /// any window is made. Returns whether the program should run.
        /// </summary>
        public bool Initialize()
        {
            optionsService.Authority = Settings.Default.Authority;
            optionsService.IsDeveloperMode = Settings.Default.Description == "Developer";
            optionsService.OpenCommand = openCommand;
            optionsService.SetDefaultsCommand = setDefaultsCommand;

            optionsService.PropertyChanged += OptionsService_PropertyChanged;
            Settings.Default.PropertyChanged += Settings_PropertyChanged;
            return true;
        }

        public void Shutdown()
        {
            optionsService.PropertyChanged -= OptionsService_PropertyChanged;
            Settings.Default.PropertyChanged -= Settings_PropertyChanged;
        }

        private void OptionsService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Authority" && Settings.Default.Authority != optionsService.Authority)
            {
                Settings.Default.Authority = optionsService.Authority;
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Authority")
            {
                optionsService.Authority = Settings.Default.Authority;
            }
            else if (e.PropertyName == "Description")
            {
                optionsService.IsDeveloperMode = Settings.Default.Description == "Developer";
            }
        }

        private void Open()
        {
            using (var dialog = new OptionsDialog(optionsService))
            {
                dialog.ShowDialog(Form.ActiveForm);
            }
        }

        private void SetDefaults()
        {
            Settings.Default.Authority = int.Parse((string)Settings.Default.Properties["Authority"].DefaultValue);
            Settings.Default.Description = (string)Settings.Default.Properties["Description"].DefaultValue;
        }
    }
}
