/*
 * Resolves strings by numeric id keyed to this type, with default text.
 */
using TELTATRO.CoreKit;

namespace TELTATRO.InstallFlareKit
{
internal abstract class StringResources : StringManager
{
public static new string Get( int id, string s )
{
return TELTATRO.CoreKit.StringManager.Get( typeof(StringResources), id, s );
}
}
}
