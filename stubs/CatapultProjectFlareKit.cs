// Stand-in for TELTATRO's CatapultProjectFlareKit (not available here): Flare's file extensions and product
// configuration. Each extension is the constant's name in lower case, without a leading dot.
using TELTATRO.LicensingKit;

namespace TELTATRO.CatapultProjectFlareKit
{
	public static class CatapultFileExtensions
	{
		public const string Alias = "alias";
		public const string AutoIndex = "autoindex";
		public const string BrowseSequence = "browsesequence";
		public const string ConditionTagSet = "conditiontagset";
		public const string Destination = "destination";
		public const string MetatagSet = "metatagset";
		public const string Glossary = "glossary";
		public const string IndexLink = "indexlink";
		public const string PageLayout = "pagelayout";
		public const string MasterPage = "masterpage";
		public const string Project = "project";
		public const string ProjectPackage = "projectpackage";
		public const string Report = "report";
		public const string SearchFilterSet = "searchfilterset";
		public const string Skin = "skin";
		public const string Snippet = "snippet";
		public const string Target = "target";
		public const string Toc = "toc";
		public const string VariableSet = "variableset";
		public const string ImportCatapultProject = "importcatapultproject";
		public const string ImportWord = "importword";
		public const string ImportFrame = "importframe";
		public const string ImportDita = "importdita";
		public const string ImportExcel = "importexcel";
		public const string BatchTarget = "batchtarget";
		public const string FileTagSet = "filetagset";
		public const string ImportConfluence = "importconfluence";
		public const string ImportMarkdown = "importmarkdown";
		public const string RelationshipTable = "relationshiptable";
		public const string Tbx = "tbx";
		public const string ImportHtml = "importhtml";
		public const string ExportProject = "exportproject";
		public const string LanguageSkin = "languageskin";
		public const string MicroContent = "microcontent";
	}

	/// <summary>
	/// Flare's product configuration: its licence data lives under SOFTWARE\TELTATRO\Flare\Version.
	/// </summary>
	public class CatapultProductConfiguration : ProductConfiguration
	{
		public CatapultProductConfiguration()
		{
			Product = "Flare";
			Company = "TELTATRO";
			RegistryRoot = "Flare";
			Version = "22";
			PreviousVersion = "21";
			ProductTrialVersion = 22;
		}
	}
}
