/*
 * Runs the application's lifetime in three calls. Initialize prepares settings, the file
 * controller and every imported module controller. Run starts the modules and then blocks in the
 * Windows Forms message loop on the shell window. Shutdown stops them again and saves settings.
 * Run never calls Shutdown; Initialize hooks it to the shell window's FormClosing event, so
 * Initialize has to come before Run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;

using BelbeZa.MotionBench.Properties;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Common.Applications.Controllers
{
	[Export( typeof( IApplicationController ) )]
	internal class ApplicationController : IApplicationController
	{
		private readonly IEnumerable<IModuleController> moduleControllers;
		private readonly ShellWindow shellWindow;
		private readonly FileController fileController;
		private readonly NavigationController navigationController;

		[ImportingConstructor]
        public ApplicationController([ImportMany] IEnumerable<IModuleController> moduleControllers,
                                      ShellWindow shellWindow,
                                      FileController fileController,
                                     NavigationController navigationController)
		{
			this.moduleControllers = moduleControllers;
			this.shellWindow = shellWindow;
			this.fileController = fileController;
			this.navigationController = navigationController;
		}

		#region IApplicationController Members

		public void Initialize()
		{
			// Upgrade copies settings over from an earlier install before anything reads them, and
			// clearing the flag keeps that from happening again on later starts.
			if ( Settings.Default.IsUpgradeNeeded )
			{
				Settings.Default.Upgrade();
				Settings.Default.IsUpgradeNeeded = false;
			}

			fileController.Initialize();

			foreach ( IModuleController moduleController in moduleControllers )
			{
				moduleController.Initialize();
			}

			shellWindow.FormClosing += ( s, e ) => Shutdown();
		}

		public void Run()
		{
			foreach ( IModuleController moduleController in moduleControllers )
			{
				moduleController.Run();
			}

			// Blocks until the shell window closes, and by then its FormClosing handler has
			// already run Shutdown.
			Application.Run( shellWindow );
		}

		public void Shutdown()
		{
			foreach ( IModuleController moduleController in moduleControllers )
			{
				moduleController.Shutdown();
			}

			fileController.Shutdown();

            // A failure while saving settings is caught and ignored, so closing goes on.
            try
            {
                Settings.Default.Save();
            }
            catch (Exception)
            {}
		}

		#endregion
	}
}
