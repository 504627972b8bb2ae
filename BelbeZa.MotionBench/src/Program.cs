/*
 * Starts the application as a single instance, with logging and unhandled-exception handlers set
 * up first, then a named mutex deciding whether this process continues or asks a running instance
 * to show itself and quits. The main instance builds MEF catalogues from its own assembly, the
 * module assemblies listed in settings and any DLLs in the shared extensions folder, and publishes
 * the resulting container as the global service locator. The options controller must initialize
 * successfully before the application controller is resolved, initialized and run. A corrupt user
 * settings file surfaces as a nested ConfigurationErrorsException and can be deleted and reloaded,
 * after which options are shut down and the locator cleared.
 */
using System;
using System.Windows.Forms;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Common.Applications.Controllers;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using CommonServiceLocator;
using BelbeZa.MotionBench.Common.Domain;
using Slf;
using BelbeZa.MotionBench.Properties;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Configuration;
using System.Security.Principal;
using System.Security.AccessControl;


namespace BelbeZa.MotionBench
{
    static class Program
    {
        private const string MutexName = "0974EEF7-103F-456E-BFE8-F8B2858B97CB";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The log appenders (the event log's log watcher) are set up from the configuration file.
            log4net.Config.XmlConfigurator.Configure();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // CatchException sends UI-thread exceptions to the ThreadException handler rather than
            // the AppDomain one, and WinForms only accepts this mode before any window is created.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptions.OnUnhandledException;
            Application.ThreadException += UnhandledExceptions.OnGuiUnhandledException;
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            bool createdNew;
            // createdNew is true only when this process created the named mutex, and with
            // initiallyOwned set the first instance holds it for the whole using block.
            using (var mutex = new Mutex(true, MutexName, out createdNew))
            {
                if (!createdNew)
                {
                    LoggerService.GetLogger().Info("MotionBench is already running");

                    // Raise the message to inform the running instance to present itself
                    // HWND_BROADCAST
                    NativeMethods.PostMessage((IntPtr)ushort.MaxValue, NativeMethods.WM_SHOW_RUNNING_INSTANCE, IntPtr.Zero, IntPtr.Zero);
                    // The second process stops here without composing anything, and the using
                    // block disposes its mutex handle.
                    return;
                }

                LoggerService.GetLogger().Info(string.Format("MotionBench {0} ({1})", ApplicationInfo.InformationalVersion, ApplicationInfo.FileVersion));

                var catalogues = new List<AssemblyCatalog>();
                // The executable's own assembly is always the first catalogue, so its exports
                // exist even when no modules are configured.
                catalogues.Add(new AssemblyCatalog(typeof(Program).Assembly));

                foreach(string ass in Settings.Default.ModuleAssemblies)
                {
                    // Module names are resolved against the executable's directory rather than the
                    // working directory.
                    string location = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), ass);
                    catalogues.Add(new AssemblyCatalog(location));
                }

                // Extensions come from the machine-wide CommonApplicationData folder; a missing
                // folder is skipped, and every *.dll in it becomes its own catalogue.
                string extensionsFolder = Path.Combine(Environment.GetFolderPath(
                     Environment.SpecialFolder.CommonApplicationData),
                     "BelbeZa", @"MotionBench\Extensions");

                if(Directory.Exists(extensionsFolder))
                {
                    foreach (string file in Directory.GetFiles(extensionsFolder, "*.dll"))
                    {
                        catalogues.Add(new AssemblyCatalog(file));
                        LoggerService.GetLogger().Info(string.Format("Loading extension: {0}", file));
                    }
                }

                using (var serviceLocator = new MefServiceLocator(catalogues))
                {
                    // The lambda captures this locator, so ServiceLocator.Current returns it until
                    // the provider is cleared below.
                    ServiceLocator.SetLocatorProvider(() => serviceLocator);
                    var optionsController = ServiceLocator.Current.GetInstance<OptionsController>();
                
                    try
                    {
                        // When Initialize returns false, the application controller is never
                        // resolved and control goes straight to shutdown.
                        if (optionsController.Initialize())
                        {
                            var applicationController = ServiceLocator.Current.GetInstance<IApplicationController>();

                            applicationController.Initialize();
                            applicationController.Run();
                        }
                    }
                    catch (ConfigurationErrorsException ex)
                    {
                        // Only an inner ConfigurationErrorsException is treated as a corrupt
                        // settings file, because its Filename names the file; any other
                        // configuration error just shows its message.
                        var configError = ex.InnerException as ConfigurationErrorsException;

                        if (configError != null)
                        {
                            var filename = configError.Filename;
                            string message = "MotionBench has detected that your user settings file has become corrupted. This may be due to a crash or improper exiting of the program. MotionBench must reset your user settings in order to continue.\n\nClick Yes to reset your user settings and restart MotionBench.\n\nClick No if you wish to attempt manual repair or to rescue information before proceeding.";
                            string caption = "Corrupt user settings";

                            var result = MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                            if (result == DialogResult.Yes)
                            {
                                // attempt to delete the file - if we weren't the process who locked it,
                                // we probably don't have permissions for
                                if (!string.IsNullOrEmpty(filename) &&
                                    new CurrentUserAccess().HasAccess(new FileInfo(filename), FileSystemRights.Write))
                                {
                                    File.Delete(filename);
                                }

                                Settings.Default.Reload();

                            }
                        }
                        else
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }

                    // Reached after a normal run or a handled configuration error, but not when
                    // another exception type escapes the try.
                    optionsController.Shutdown();

                    // Clearing the provider before the container is disposed stops
                    // ServiceLocator.Current from handing out the disposed locator.
                    ServiceLocator.SetLocatorProvider(null);
                    LoggerService.GetLogger().Info(string.Format("Exit code: {0}", Environment.ExitCode));
                }
            }
        }
    }
}
