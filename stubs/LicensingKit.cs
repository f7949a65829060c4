// Stand-in for TELTATRO's LicensingKit (not available here): product and plugin configurations, the stored licence
// data and the controllers that release an activation. The licence server is a stand-in too: it refuses every
// release, so a stored activation always stays stored.
using System;

namespace TELTATRO.LicensingKit
{
	public class ProductConfiguration
	{
		public string Product { get; set; }
		public string Company { get; set; }
		public string RegistryRoot { get; set; }
		public string Version { get; set; }
		public string PreviousVersion { get; set; }
		public int ProductTrialVersion { get; set; }
	}

	public class SalesforceLicenseConfiguration
	{
		public string Version { get; } = "1";
		public string RegistryRoot { get; } = "FlareSalesforcePlugin";
		public string Product { get; } = "FlareSalesforcePlugin";
		public string ProductTitle { get; } = "Flare Salesforce Plugin";
		public string ProductCode { get; } = "FSP";
		public string Company { get; } = "TELTATRO";
		public int KeyVersion { get; } = 1;
		public DateTime ReleaseDate { get; } = new DateTime( 2026, 1, 1 );
		public int TrialVersion { get; } = 1;
		public int TrialLength { get; } = 30;
	}

	/// <summary>
	/// The licence data stored for one product version: value ActivationCode under
	/// HKEY_LOCAL_MACHINE\SOFTWARE\Company\RegistryRoot\Version.
	/// </summary>
	public class LicenseDataFile
	{
		private readonly string keyPath;

		public LicenseDataFile( string company, string registryRoot, string version )
		{
			keyPath = string.Format( @"SOFTWARE\{0}\{1}\{2}", company, registryRoot, version );
		}

		public string ActivationCode
		{
			get
			{
				using ( var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( keyPath ) )
				{
					return key?.GetValue( "ActivationCode" ) as string;
				}
			}
		}
	}

	public interface ILicenseController
	{
		LicenseDataFile DataFile { get; }

		void ReleaseActivation();
	}

	public class LicenseController : ILicenseController
	{
		private readonly string product;

		public LicenseController( string product, string company, string registryRoot, string version )
		{
			this.product = product;
			DataFile = new LicenseDataFile( company, registryRoot, version );
		}

		public LicenseDataFile DataFile { get; private set; }

		/// <summary>
		/// Asks the licence server to release the stored activation; its refusal is thrown.
		/// </summary>
		public void ReleaseActivation()
		{
			LicenseServer.Release( product, DataFile.ActivationCode );
		}
	}

	public class PluginLicenseController : LicenseController
	{
		public PluginLicenseController( ILicenseController host, string version, string registryRoot, string product,
		                                string productTitle, string productCode, string company, int keyVersion,
		                                DateTime releaseDate, int trialVersion, int trialLength )
			: base( product, company, registryRoot, version )
		{
		}
	}

	/// <summary>
	/// Stand-in for TELTATRO's licence server, which cannot be reached from here: it refuses every release.
	/// </summary>
	internal static class LicenseServer
	{
		public static void Release( string product, string activationCode )
		{
			throw new InvalidOperationException( string.Format(
				"The licence server refused to release the activation of {0}: no licence server is reachable from this install.", product ) );
		}
	}
}
