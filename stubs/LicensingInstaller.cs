// Stand-in for TELTATRO's LicensingInstallerKit (not available here): the base of a product's custom install step.
// Mono's Installer does nothing on its own, so Install, Commit, Rollback and Uninstall call the Do* hooks here.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using TELTATRO.CoreKit;
using TELTATRO.LicensingKit;

namespace TELTATRO.LicensingInstallerKit
{
	/// <summary>
	/// The installer variables taken from the host's parameters.
	/// </summary>
	public class InstallerVariables
	{
		public string InstallFolder { get; set; }
		public bool Is64BitInstall { get; set; }
	}

	public abstract class LicensingInstaller : Installer
	{
		private ILicenseController controller;

		protected LicensingInstaller( ILicenseController controller, IOperatingSystem os )
		{
			this.controller = controller;
			OperatingSystem = os ?? new LocalOperatingSystem();
		}

		public abstract string ProductRegistryRoot { get; }
		public abstract string RegistryRoot { get; }
		public abstract string Title { get; }
		public abstract string ApplicationExecutable { get; }

		public bool Verbose { get; set; }
		public ProductConfiguration ProductConfiguration { get; set; }
		protected IOperatingSystem OperatingSystem { get; private set; }

		public InstallerVariables InstallContext
		{
			get
			{
				return new InstallerVariables
				{
					InstallFolder = Parameter( "InstallFolder" ),
					Is64BitInstall = string.Equals( Parameter( "Is64BitInstall" ), "true", StringComparison.OrdinalIgnoreCase )
				};
			}
		}

		/// <summary>
		/// The product's controller, built from ProductConfiguration when none was given.
		/// </summary>
		protected ILicenseController Controller
		{
			get
			{
				return controller ?? ( controller = ControllerFor( ProductConfiguration.Version ) );
			}
		}

		protected abstract void DoInstall( IDictionary savedState );
		protected abstract void DoCommit( IDictionary savedState );
		protected abstract void DoRollback( IDictionary savedState );
		protected abstract void DoUninstall( IDictionary savedState );

		public override void Install( IDictionary stateSaver )
		{
			OnBeforeInstall( stateSaver );
			DoInstall( stateSaver );
		}

		public override void Commit( IDictionary savedState )
		{
			DoCommit( savedState );
		}

		public override void Rollback( IDictionary savedState )
		{
			DoRollback( savedState );
		}

		public override void Uninstall( IDictionary savedState )
		{
			DoUninstall( savedState );
		}

		/// <summary>
		/// Appends a line to the install log (/LogFile, else ASSEMBLY.InstallLog beside the assembly) and echoes it
		/// to the console when Verbose.
		/// </summary>
		protected void LogLine( string format, params object[] args )
		{
			string line = args.Length == 0 ? format : string.Format( format, args );
			string logFile = Parameter( "LogFile" ) ?? Path.ChangeExtension( GetType().Assembly.Location, "InstallLog" );

			File.AppendAllText( logFile, line + Environment.NewLine );

			if ( Verbose )
			{
				Console.WriteLine( line );
			}
		}

		protected void LogInstallerVariables()
		{
			LogLine( "{0}: InstallFolder = {1}, Is64BitInstall = {2}", Title, InstallContext.InstallFolder, InstallContext.Is64BitInstall );
		}

		protected void DeactivatePreviousProduct()
		{
			Deactivate( ControllerFor( ProductConfiguration.PreviousVersion ), ProductConfiguration.PreviousVersion );
		}

		protected void DeactivateProduct()
		{
			Deactivate( Controller, ProductConfiguration.Version );
		}

		/// <summary>
		/// Records under the product's key the application that instant messaging starts.
		/// </summary>
		protected void ConfigureInstantMessaging()
		{
			LogLine( "Configuring instant messaging..." );

			using ( var productKey = new Registry( new Registry( Microsoft.Win32.Registry.LocalMachine ), @"SOFTWARE\TELTATRO\" + ProductRegistryRoot ) )
			{
				productKey.Set( "InstantMessagingApplication", Path.Combine( InstallContext.InstallFolder, ApplicationExecutable ) );
			}
		}

		private ILicenseController ControllerFor( string version )
		{
			return new LicenseController( ProductConfiguration.Product, ProductConfiguration.Company, ProductConfiguration.RegistryRoot, version );
		}

		/// <summary>
		/// Releases a stored activation; a refusal is logged and the script goes on.
		/// </summary>
		private void Deactivate( ILicenseController licenseController, string version )
		{
			if ( string.IsNullOrEmpty( licenseController.DataFile.ActivationCode ) )
			{
				return;
			}

			LogLine( "Deactivating {0} {1}...", ProductConfiguration.Product, version );

			try
			{
				licenseController.ReleaseActivation();
			}
			catch ( Exception ex )
			{
				LogLine( "Unable to deactivate {0}: {1}", ProductConfiguration.Product, ex.Message );
			}
		}

		/// <summary>
		/// A host parameter; Mono's InstallContext keeps the leading slash in the name, .NET's drops it.
		/// </summary>
		private string Parameter( string name )
		{
			return Context?.Parameters[name] ?? Context?.Parameters["/" + name];
		}
	}
}
