// Stand-in for TELTATRO's registry wrapper (not available here), over Microsoft.Win32.RegistryKey.
using System;
using Microsoft.Win32;

namespace TELTATRO
{
	public class Registry : IDisposable
	{
		public Registry( RegistryKey key )
		{
			RootKey = key;
		}

		/// <summary>
		/// Opens subKeyPath under parent for writing, creating it when it is missing.
		/// </summary>
		public Registry( Registry parent, string subKeyPath ) : this( parent.RootKey.CreateSubKey( subKeyPath ) )
		{
		}

		public RegistryKey RootKey { get; private set; }

		public string GetString( string name, string defaultValue )
		{
			return RootKey.GetValue( name ) as string ?? defaultValue;
		}

		public void Set( string name, string value )
		{
			RootKey.SetValue( name, value );
		}

		public void Dispose()
		{
			RootKey.Close();
		}

		/// <summary>
		/// Points HKEY_CLASSES_ROOT\.extension at progId and names progId.
		/// </summary>
		public static void RegisterFileExtension( string extension, string progId, string name )
		{
			var classesRoot = new Registry( Microsoft.Win32.Registry.ClassesRoot );

			using ( var extensionKey = new Registry( classesRoot, "." + extension ) )
			{
				extensionKey.Set( string.Empty, progId );
			}

			using ( var progIdKey = new Registry( classesRoot, progId ) )
			{
				progIdKey.Set( string.Empty, name );
			}
		}
	}
}
