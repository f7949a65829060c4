/*
 * Runs FlareCustomInstaller the way InstallHost does. Install calls Install and then Commit with
 * one shared Hashtable, and Uninstall passes null state. xUnit builds a new instance for each
 * test, so the constructor clears HKLM\SOFTWARE and a new folder serves as both install folder and
 * log location. The tests then check registry values, maker.ini lines and the appended log text.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using TELTATRO.CatapultProjectFlareKit;
using TELTATRO.InstallFlareKit;
using Xunit;

namespace InstallFlareKitTests
{
	/// <summary>
	/// Drives FlareCustomInstaller as the host does, over the registry under MONO_REGISTRY_PATH.
	/// </summary>
	public class InstallerTests
	{
		private const string TfsKey = @"SOFTWARE\Microsoft\VisualStudio\10.0\TeamFoundation\SourceControl\Checkin Policies";
		private const string TfsName = "Microsoft.TeamFoundation.PowerTools.CheckinPolicies.ChangesetComments";
		/// <summary>
		/// Gives each test its own folder, so log and maker.ini files from one test never reach
		/// another.
		/// </summary>
		private readonly string folder = Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) ).FullName;

		public InstallerTests()
		{
			// Removes activation codes, FrameMaker keys and TFS values left by an earlier test.
			// Passing false means a missing key does not throw.
			Registry.LocalMachine.DeleteSubKeyTree( "SOFTWARE", false );
		}

		private string LogFile => Path.Combine( folder, "install.log" );

		private string Log => File.ReadAllText( LogFile );

		private FlareCustomInstaller Installer()
		{
			// The parameters are written with a leading slash, as the host passes them.
			// LicensingInstaller.Parameter looks up both the bare and the slashed name.
			return new FlareCustomInstaller { Context = new InstallContext( null, new[] { "/InstallFolder=" + folder, "/LogFile=" + LogFile } ) };
		}

		private void Install()
		{
			var installer = Installer();
			var state = new Hashtable();
			installer.Install( state );
			// Commit gets the same state object that Install filled, as in InstallHost.
			installer.Commit( state );
		}

		private void Uninstall()
		{
			Installer().Uninstall( null );
		}

		private static string Value( RegistryKey root, string key, string name )
		{
			using ( var subKey = root.OpenSubKey( key ) )
			{
				// Gives null when the key or the value is missing, or when the value is not a
				// string.
				return subKey?.GetValue( name ) as string;
			}
		}

		private static void SetValue( string key, string name, string value )
		{
			using ( var subKey = Registry.LocalMachine.CreateSubKey( key ) )
			{
				subKey.SetValue( name, value );
			}
		}

		[Fact]
		public void InstallRegistersFileTypesInstantMessagingAndTfsPolicy()
		{
			Install();

			Assert.Equal( "TELTATRO.TorbeTraDocument", Value( Registry.ClassesRoot, ".mcdoc", "" ) );
			Assert.Equal( "TELTATRO.Catapult.TbxFile", Value( Registry.ClassesRoot, "." + CatapultFileExtensions.Tbx, "" ) );
			Assert.Equal( "CatapultAutoSuggestion", Value( Registry.ClassesRoot, "TELTATRO.Catapult.TbxFile", "" ) );
			Assert.Equal( Path.Combine( folder, "Flare.exe" ), Value( Registry.LocalMachine, @"SOFTWARE\TELTATRO\Flare", "InstantMessagingApplication" ) );
			Assert.Equal( Path.Combine( folder, TfsName + ".dll" ), Value( Registry.LocalMachine, TfsKey, TfsName ) );
		}

		[Fact]
		public void TfsPolicyIsKeptWhenItNamesAFileAndReplacedWhenEmptyOrStale()
		{
			string expected = Path.Combine( folder, TfsName + ".dll" );
			string existing = Path.Combine( folder, "elsewhere.dll" );
			File.WriteAllText( existing, "" );

			// The cases run in order in one registry, and each SetValue overwrites what the
			// previous Install wrote. A path to an existing file is kept. An empty string is
			// replaced, and so is a path to the missing gone.dll.
			foreach ( var (stored, kept) in new[] { (existing, true), ("", false), (Path.Combine( folder, "gone.dll" ), false) } )
			{
				SetValue( TfsKey, TfsName, stored );
				Install();
				Assert.Equal( kept ? existing : expected, Value( Registry.LocalMachine, TfsKey, TfsName ) );
			}

			// The log is appended across all three installs, so it is enough that one of them, the
			// kept case, wrote this line.
			Assert.Contains( "No action required, TFS checkin policies are up to date.", Log );
		}

		[Fact]
		public void RunInitializeScriptLogsTheInstallerVariables()
		{
			Assert.True( Installer().RunInitializeScript() );
			Assert.Contains( "InstallFolder = " + folder, Log );
		}

		[Fact]
		public void FramePluginGoesIntoTheHighestFrameMakerAndOutAgain()
		{
			// Ordering by System.Version puts "10" above "9", where plain string order would pick
			// "9". LookupHighestFrameMakerVersion pads a version to "10.0" because Version needs
			// two parts.
			foreach ( string version in new[] { "9", "10" } )
			{
				Directory.CreateDirectory( Path.Combine( folder, version ) );
				SetValue( @"SOFTWARE\Adobe\FrameMaker\" + version, "Path", Path.Combine( folder, version ) );
			}

			File.WriteAllLines( Path.Combine( folder, "10", "maker.ini" ), new[] { "[APIClients]", "Other=Standard", "[Fonts]" } );

			Install();
			// Installing twice must still leave exactly one plugin line. The assertion expects it
			// directly after the section header, ahead of Other.
			Install();

			Assert.Equal( new[] { "[APIClients]", "FlarePlugin=Standard, Flare FrameMaker plugin, fminit/FlarePlugin.dll", "Other=Standard", "[Fonts]" },
			              File.ReadAllLines( Path.Combine( folder, "10", "maker.ini" ) ) );
			// Only the highest version is touched, so version 9's folder stays without a
			// maker.ini.
			Assert.False( File.Exists( Path.Combine( folder, "9", "maker.ini" ) ) );

			Uninstall();

			Assert.Contains( "Uninstalling FrameMaker plugin...", Log );
			// Uninstall removes only the plugin's line and leaves the other entries and sections
			// as they were.
			Assert.Equal( new[] { "[APIClients]", "Other=Standard", "[Fonts]" }, File.ReadAllLines( Path.Combine( folder, "10", "maker.ini" ) ) );
		}

		[Fact]
		public void WithoutFrameMakerInstallAndUninstallGoOnAndLeaveItAlone()
		{
			Install();
			Uninstall();

			Assert.DoesNotContain( "FrameMaker plugin...", Log );
			Assert.Contains( "Ensuring TFS checkin policies are up to date...", Log );
			Assert.Null( Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Adobe" ) );
		}

		[Fact]
		public void UninstallTriesBothReleasesAndKeepsTheRefusedCodes()
		{
			// These keys follow LicenseDataFile's layout, SOFTWARE\Company\RegistryRoot\Version,
			// for Flare 22 and for plugin version 1.
			SetValue( @"SOFTWARE\TELTATRO\Flare\22", "ActivationCode", "FLARE-CODE" );
			SetValue( @"SOFTWARE\TELTATRO\FlareSalesforcePlugin\1", "ActivationCode", "PLUGIN-CODE" );

			Uninstall();

			// The licence server here refuses every release. Deactivate logs the refusal and the
			// uninstall goes on to the plugin, so both codes stay stored.
			Assert.Contains( "Unable to deactivate Flare: The licence server refused", Log );
			Assert.Contains( "Deactivating Salesforce plugin", Log );
			Assert.Contains( "Unable to deactivate plugin: The licence server refused", Log );
			Assert.Equal( "FLARE-CODE", Value( Registry.LocalMachine, @"SOFTWARE\TELTATRO\Flare\22", "ActivationCode" ) );
			Assert.Equal( "PLUGIN-CODE", Value( Registry.LocalMachine, @"SOFTWARE\TELTATRO\FlareSalesforcePlugin\1", "ActivationCode" ) );
		}

		[Fact]
		public void WithoutStoredCodesNothingIsDeactivated()
		{
			Install();
			Uninstall();

			// "eactivat" matches both "Deactivating" and "deactivate", so neither the attempt nor
			// a refusal may appear in the log.
			Assert.DoesNotContain( "eactivat", Log );
		}
	}
}
