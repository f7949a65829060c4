/*
 * Installs and removes the application's system integration as a licensing-aware installer. Commit
 * runs RunInstallScript, which logs installer variables, deactivates the previous product, then
 * registers file extensions, installs the plugin and ensures a check-in policy registry value.
 * Uninstall runs RunUninstallScript, which removes the plugin, calls DeactivateProduct and then
 * releases the plugin activation. The install and rollback steps do no work of their own.
 * ProductConfiguration, set in the constructor, is shared with the plugin deactivation, which
 * reads its trial version from it.
 */
using System;

using System.Collections;

using System.ComponentModel;

using System.Configuration.Install;

using TELTATRO.CatapultProjectFlareKit;

using TELTATRO.CoreKit;

using TELTATRO.FramePluginKit;

using TELTATRO.LicensingInstallerKit;

using TELTATRO.LicensingKit;

using Microsoft.Win32;

namespace TELTATRO.InstallFlareKit
{
	/// <summary>
	/// RunInstaller(true) lets the installer tools pick up this class when the assembly is
	/// installed.
	/// </summary>
	[RunInstaller( true )]
	public class FlareCustomInstaller : LicensingInstaller
	{
        /// <summary>
        /// Each of the four overridden properties returns a fixed string to the base installer; no
        /// other member here reads them.
        /// </summary>
        public override string ProductRegistryRoot
        {
            get
            {
                return "Flare";
            }
        }

        public override string RegistryRoot
        {
            get
            {
                return  "FlareInstaller";
            }
        }

        public override string Title
        {
            get
            {
                return "Flare Installer";
            }
        }

        public override string ApplicationExecutable
        {
            get
            {
                return "Flare.exe";
            }
        }

		public FlareCustomInstaller() : this( null, null )
		{
		}

		/// <summary>
		/// Both arguments go straight to the base, and the parameterless form passes null for each.
		/// ProductConfiguration is assigned here, so it is non-null when DeactivateSalesforcePlugin
		/// runs unless something reassigns it.
		/// </summary>
		public FlareCustomInstaller( ILicenseController controller, IOperatingSystem os ) : base( controller, os )
		{
			Verbose = false; // minimal terminal output

		    ProductConfiguration = new CatapultProductConfiguration();
		}

        /// <summary>
        /// All registration work happens at commit, through RunInstallScript.
        /// </summary>
        protected override void DoCommit(IDictionary savedState)
	    {
            RunInstallScript();
	    }

        protected override void OnBeforeInstall(IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
        }

        /// <summary>
        /// Left empty because install-time work is deferred to DoCommit.
        /// </summary>
        protected override void DoInstall( IDictionary savedState )
        {

        }

        /// <summary>
        /// Nothing is undone here, since DoInstall makes no changes.
        /// </summary>
        protected override void DoRollback(IDictionary savedState)
        {
		}

		protected override void DoUninstall( IDictionary savedState )
		{
			RunUninstallScript();
        }

        /// <summary>
        /// Only logs the installer variables, and the result is true on every call, so callers
        /// cannot use it to detect failure.
        /// </summary>
        public bool RunInitializeScript()
        {
            LogInstallerVariables();

            return true;
        }

		/// <summary>
		/// Deactivation comes before any registration. The four steps after it run in sequence with
		/// no error handling here, so an exception in one skips those after it.
		/// </summary>
		public void RunInstallScript()
		{
			LogInstallerVariables();

            DeactivatePreviousProduct();

			RegisterFileExtensions();
			ConfigureInstantMessaging();
			InstallFramePlugin();
			EnsureTFSCheckinPolicies();
		}

		/// <summary>
		/// The plugin is removed before the product is deactivated. The plugin license release runs
		/// last and catches its own exceptions, so a failure there does not escape this method.
		/// </summary>
		public void RunUninstallScript()
		{
			LogInstallerVariables();

			UninstallFramePlugin();
			DeactivateProduct();
            DeactivateSalesforcePlugin();
		}

        private void RegisterFileExtensions()
        {
            LogLine(StringResources.Get(1, "Registering file extensions..."));

            FlareFileExtensions.Install();
        }

        /// <summary>
        /// The plugin is installed only when TryCheckFrameMakerPluginInstalled reports it absent
        /// and LookupHighestFrameMakerVersion returns non-null.
        /// </summary>
        private void InstallFramePlugin()
        {
            var pluginLib = new FramePlugin();

            LogLine(StringResources.Get(2, "Checking FrameMaker availability..."));

            if (!pluginLib.TryCheckFrameMakerPluginInstalled())
            {
                if (pluginLib.LookupHighestFrameMakerVersion() != null)
                {
                    LogLine(StringResources.Get(3, "Installing FrameMaker plugin..."));

                    // The loop exits only when neither process check reports a running process.
                    // Nothing inside it ends those processes, so the user has to close them.
                    while (pluginLib.IsFrameMakerRunning() || pluginLib.IsFrameMakerSGMLRunning())
                    {
                        UA.Format(StringResources.Get(4, "Flare is installing its FrameMaker plugin.\n\nPlease exit FrameMaker so that the install can proceed"));
                        UA.ConfirmOK();
                    }

                    pluginLib.InstallFrameMakerPlugin();
                }
            }
        }
        
		private void UninstallFramePlugin()
		{
            var pluginLib = new FramePlugin();

            LogLine(StringResources.Get(2, "Checking FrameMaker availability..."));

            if (pluginLib.TryCheckFrameMakerPluginInstalled())
            {
                LogLine(StringResources.Get(5, "Uninstalling FrameMaker plugin..."));

                while (pluginLib.IsFrameMakerRunning() || pluginLib.IsFrameMakerSGMLRunning())
                {
                    UA.Format(StringResources.Get(6, "Flare is uninstalling its FrameMaker plugin.\n\nPlease exit FrameMaker so that the uninstall can proceed"));
                    UA.ConfirmOK();
                }
            }

            pluginLib.UninstallFrameMakerPlugin();
		}

        private void EnsureTFSCheckinPolicies()
        {
            LogLine(StringResources.Get(8, "Ensuring TFS checkin policies are up to date..."));

            // HKLM is opened in the 64-bit or 32-bit registry view to match
            // InstallContext.Is64BitInstall, so the value is written in the view matching the
            // install's bitness. The using block disposes the wrapper when done.
            using (var localMachine = new Registry(new Registry(InstallContext.Is64BitInstall
                                                       ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                                       : RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)),
                @"SOFTWARE\Microsoft\VisualStudio\10.0\TeamFoundation\SourceControl\Checkin Policies"))
            {
                // The expected value is the install folder plus the policy DLL name, as a
                // file-system path. For example, an install folder of C:\App gives C:\App\
                // followed by the DLL file name.
                string expectedValue = new Url(InstallContext.InstallFolder, UrlParseOptions.Default, UriKind.RelativeOrAbsolute)
                    .AddFile("Microsoft.TeamFoundation.PowerTools.CheckinPolicies.ChangesetComments.dll")
                    .ToFileSystemPath();

                // A missing value reads as the empty string.
                string existingValue = localMachine.GetString("Microsoft.TeamFoundation.PowerTools.CheckinPolicies.ChangesetComments", string.Empty);

                // The value is rewritten only when it is empty or names a file that does not
                // exist. An existing value that points at a real file elsewhere is kept, even if
                // it differs from expectedValue.
                if (string.IsNullOrEmpty(existingValue) ||
                    !new Url(existingValue, UrlParseOptions.Default, UriKind.RelativeOrAbsolute).DoesFileExist())
                {
                    // This must match the name read above, so change both together.
                    string valueName = "Microsoft.TeamFoundation.PowerTools.CheckinPolicies.ChangesetComments";
                    LogLine(StringResources.Get(9, "Setting registry key: {0}\\{1} to {2}"), localMachine.RootKey, valueName, expectedValue);
                    localMachine.Set(valueName, expectedValue);
                }
                else
                {
                    LogLine(StringResources.Get(10, "No action required, TFS checkin policies are up to date."));
                }
            }
        }

        /// <summary>
        /// Builds a license controller from the plugin's license configuration and releases its
        /// activation only when a stored activation code exists.
        /// </summary>
        public void DeactivateSalesforcePlugin()
        {
            try
            {
                SalesforceLicenseConfiguration config = new SalesforceLicenseConfiguration();

                // The trial version comes from ProductConfiguration when it is set, and otherwise
                // from the plugin configuration. For example, with ProductConfiguration null,
                // config.TrialVersion is used.
                int trialVersion = ProductConfiguration?.ProductTrialVersion ?? config.TrialVersion;

                PluginLicenseController controller = new PluginLicenseController(null,
                                                                                 config.Version,
                                                                                 config.RegistryRoot,
                                                                                 config.Product,
                                                                                 config.ProductTitle,
                                                                                 config.ProductCode,
                                                                                 config.Company,
                                                                                 config.KeyVersion,
                                                                                 config.ReleaseDate,
                                                                                 trialVersion,
                                                                                 config.TrialLength);

                // A null or empty activation code means nothing is activated, so no release is
                // attempted.
                if (!string.IsNullOrEmpty(controller.DataFile.ActivationCode))
                {
                    LogLine( StringResources.Get( 11, "Deactivating Salesforce plugin" ) );

                    controller.ReleaseActivation();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while building the configuration or controller, is
                // logged with its message and swallowed, so uninstall continues.
                LogLine(StringResources.Get(12, "Unable to deactivate plugin: ")+ ex.Message);
            }
        }
    }
}
