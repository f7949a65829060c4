// The setup host's part, as InstallUtil does it and no more, since Mono's installutil passes no parameters:
// mono InstallHost.exe [/u] [/Name=Value ...] ASSEMBLY
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TELTATRO.InstallHost
{
	/// <summary>
	/// The last argument is always taken as the assembly path, so any /Name=Value options must come
	/// before it. "/u" anywhere in the arguments selects uninstall.
	/// </summary>
	public static class Program
	{
		public static int Main( string[] args )
		{
			bool uninstall = args.Contains( "/u" );
			Assembly assembly = Assembly.LoadFrom( Path.GetFullPath( args.Last() ) );

			foreach ( Type type in assembly.GetTypes() )
			{
				var attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute( type, typeof( RunInstallerAttribute ) );

				if ( attribute == null || !attribute.RunInstaller )
				{
					continue;
				}

				var installer = (Installer)Activator.CreateInstance( type );
				// Each installer gets every argument as its context parameters, including /u and
				// the assembly path.
				installer.Context = new InstallContext( null, args );

				if ( uninstall )
				{
					// Uninstall gets no saved state and no rollback, so an exception here ends the
					// host unhandled.
					installer.Uninstall( null );
					continue;
				}

				var state = new Hashtable();

				try
				{
					installer.Install( state );
				}
				catch ( Exception ex )
				{
					Console.Error.WriteLine( ex.Message );
					// Rollback gets the state that Install filled. Returning 1 stops before any
					// later installer types run, and installers already committed stay committed.
					installer.Rollback( state );
					return 1;
				}

				installer.Commit( state );
			}

			return 0;
		}
	}
}
