// Stand-in for TELTATRO's FramePluginKit (not available here), over a plain stand-in for Adobe FrameMaker, a host
// program that isn't here: an installed FrameMaker is a key HKEY_LOCAL_MACHINE\SOFTWARE\Adobe\FrameMaker\<version>
// whose value Path names its folder; the plugin is installed when that folder's maker.ini lists it in its
// [APIClients] section; FrameMaker runs while a process named FrameMaker (or FrameMakerSGML) runs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TELTATRO.FramePluginKit
{
	public class FramePlugin
	{
		private const string FrameMakerKey = @"SOFTWARE\Adobe\FrameMaker";
		private const string ApiClientsSection = "[APIClients]";
		private const string PluginName = "FlarePlugin";

		/// <summary>
		/// The highest FrameMaker version installed, or null when there is none.
		/// </summary>
		public string LookupHighestFrameMakerVersion()
		{
			using ( var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( FrameMakerKey ) )
			{
				return key?.GetSubKeyNames().OrderBy( v => new Version( v.Contains( "." ) ? v : v + ".0" ) ).LastOrDefault();
			}
		}

		public bool TryCheckFrameMakerPluginInstalled()
		{
			try
			{
				return PluginLine( File.ReadAllLines( MakerIni() ).ToList() ) >= 0;
			}
			catch ( Exception )
			{
				return false;
			}
		}

		public void InstallFrameMakerPlugin()
		{
			string makerIni = MakerIni();
			var lines = File.Exists( makerIni ) ? File.ReadAllLines( makerIni ).ToList() : new List<string>();
			int section = lines.FindIndex( IsApiClientsSection );

			if ( section < 0 )
			{
				lines.Add( ApiClientsSection );
				section = lines.Count - 1;
			}

			lines.Insert( section + 1, PluginName + "=Standard, Flare FrameMaker plugin, fminit/FlarePlugin.dll" );
			File.WriteAllLines( makerIni, lines );
		}

		/// <summary>
		/// Removes the plugin's entry from the highest version's maker.ini; nothing to do when it is absent.
		/// </summary>
		public void UninstallFrameMakerPlugin()
		{
			string makerIni = MakerIni();

			if ( !File.Exists( makerIni ) )
			{
				return;
			}

			var lines = File.ReadAllLines( makerIni ).ToList();
			int line = PluginLine( lines );

			if ( line >= 0 )
			{
				lines.RemoveAt( line );
				File.WriteAllLines( makerIni, lines );
			}
		}

		public bool IsFrameMakerRunning()
		{
			return Process.GetProcessesByName( "FrameMaker" ).Length > 0;
		}

		public bool IsFrameMakerSGMLRunning()
		{
			return Process.GetProcessesByName( "FrameMakerSGML" ).Length > 0;
		}

		/// <summary>
		/// The highest version's maker.ini, or null when no FrameMaker is installed.
		/// </summary>
		private string MakerIni()
		{
			string version = LookupHighestFrameMakerVersion();

			if ( version == null )
			{
				return null;
			}

			using ( var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( FrameMakerKey + @"\" + version ) )
			{
				return Path.Combine( (string)key.GetValue( "Path" ), "maker.ini" );
			}
		}

		private static bool IsApiClientsSection( string line )
		{
			return line.Trim().Equals( ApiClientsSection, StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// The index of the plugin's entry in the [APIClients] section, or -1.
		/// </summary>
		private static int PluginLine( List<string> lines )
		{
			int section = lines.FindIndex( IsApiClientsSection );

			for ( int i = section + 1; section >= 0 && i < lines.Count && !lines[i].TrimStart().StartsWith( "[" ); i++ )
			{
				if ( lines[i].TrimStart().StartsWith( PluginName + "=" ) )
				{
					return i;
				}
			}

			return -1;
		}
	}
}
