/*
 * Top-level view model that creates an installation view model tied to itself, builds the window
 * title from its bundle name, and exposes close and refresh commands.
 */
using System.Windows.Input;

namespace BelbeZa.Bootstrapper.ViewModel
{
	public class MainViewModel: PropertyNotifyBase
	{
		private ICommand closeCommand;
		private ICommand refreshCommand;

		public MainViewModel()
		{
			InstallationViewModel = new InstallationViewModel(this);
		}

		public InstallationViewModel InstallationViewModel { get; private set; }

		public ICommand CloseCommand
		{
			// The command is built on first access and the same instance is returned afterwards.
			get { return closeCommand ?? (closeCommand = new RelayCommand(param => MelriLor.View.Close())); }
		}

		public ICommand RefreshCommand
		{
			// The can-execute delegate always returns false, so bound controls stay disabled.
			get { return refreshCommand ?? (refreshCommand = new RelayCommand(param => Refresh(), param => false)); }
		}

		public string Title
		{
			get { return InstallationViewModel.BundleName + " Setup"; }
		}

		public void Refresh()
		{
			this.InstallationViewModel.Refresh();
		}
	}
}
