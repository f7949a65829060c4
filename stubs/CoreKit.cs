// Stand-in for TELTATRO's CoreKit (not available here): string tables, branding, file system urls, user prompts and
// the operating system handle, with only the members the installer calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace TELTATRO.CoreKit
{
	public abstract class StringManager
	{
		// One string table per owning type; no table is written, so every id falls back to its given text.
		private static readonly Dictionary<Type, Dictionary<int, string>> tables = new Dictionary<Type, Dictionary<int, string>>();

		public static string Get( Type owner, int id, string text )
		{
			Dictionary<int, string> table;
			string entry;

			return tables.TryGetValue( owner, out table ) && table.TryGetValue( id, out entry ) ? entry : text;
		}
	}

	public enum Brand
	{
		FlareKit
	}

	public static class Branding
	{
		public static Brand Name { get; set; }
	}

	public enum UrlParseOptions
	{
		Default
	}

	/// <summary>
	/// A file system path, built up file by file.
	/// </summary>
	public class Url
	{
		private readonly string path;

		public Url( string path, UrlParseOptions options, UriKind kind )
		{
			this.path = path;
		}

		public Url AddFile( string fileName )
		{
			return new Url( Path.Combine( path, fileName ), UrlParseOptions.Default, UriKind.RelativeOrAbsolute );
		}

		public string ToFileSystemPath()
		{
			return Path.GetFullPath( path );
		}

		public bool DoesFileExist()
		{
			return File.Exists( path );
		}
	}

	/// <summary>
	/// User alerts on the console: Format keeps the message, ConfirmOK shows it and waits for Enter.
	/// </summary>
	public static class UA
	{
		private static string message;

		public static void Format( string text )
		{
			message = text;
		}

		public static void ConfirmOK()
		{
			Console.WriteLine( message );
			Console.WriteLine( "Press Enter to continue." );
			Console.ReadLine();
		}
	}

	public interface IOperatingSystem
	{
	}

	public class LocalOperatingSystem : IOperatingSystem
	{
	}
}
