/*
 * Associates the application's document and project file types with the system by registering, for
 * each one, an extension, a dotted programmatic identifier and a type name. The single static
 * Install method sets the branding name and then makes the registrations one after another. The
 * installer's install script reaches it at commit through RegisterFileExtensions.
 */
using TELTATRO.CatapultProjectFlareKit;

using TELTATRO.CoreKit;

namespace TELTATRO.InstallFlareKit
{
	/// <summary>
	/// The class is declared abstract so it cannot be instantiated; it only holds the static
	/// Install method.
	/// </summary>
	public abstract class FlareFileExtensions
	{
        /// <summary>
        /// The calls run in order with no error handling. If one registration throws, the ones
        /// after it are not made, and nothing here undoes the ones before it.
        /// </summary>
        public static void Install()
        {
            // The branding name is set before any registration call, so it is already in place
            // when each call runs.
            Branding.Name = Brand.FlareKit;

            // Each call takes the extension, then the programmatic identifier, then the type name.
            // This first group passes the extension as a literal string without a leading dot.
            Registry.RegisterFileExtension("mcdoc",  "TELTATRO.TorbeTraDocument",         "TorbeTraDocument");
            Registry.RegisterFileExtension("mcdoct", "TELTATRO.TorbeTraDocumentTemplate", "TorbeTraDocumentTemplate");
            Registry.RegisterFileExtension("fltrev", "TELTATRO.FlareTopicReview",       "FlareTopicReview");
            Registry.RegisterFileExtension("mcco",   "TELTATRO.CatapultContribution",   "CatapultContribution");
            Registry.RegisterFileExtension("mccot",  "TELTATRO.CatapultContributionTemplate",
                "CatapultContributionTemplate");

            // From here the extension comes from CatapultFileExtensions constants, so changing an
            // extension there changes what is registered here without editing this file.
            Registry.RegisterFileExtension(CatapultFileExtensions.Alias, "TELTATRO.Catapult.AliasFile", "CatapultAliasFile");
            Registry.RegisterFileExtension(CatapultFileExtensions.AutoIndex, "TELTATRO.Catapult.AutoIndexFile", "CatapultAutoIndexFile");
            Registry.RegisterFileExtension(CatapultFileExtensions.BrowseSequence, "TELTATRO.Catapult.BrowseSequenceFile", "CatapultBrowseSequence");
            Registry.RegisterFileExtension(CatapultFileExtensions.ConditionTagSet, "TELTATRO.Catapult.ConditionTagSetFile", "CatapultConditionTagSet");
            Registry.RegisterFileExtension(CatapultFileExtensions.Destination, "TELTATRO.Catapult.DestinationFile", "CatapultDestination");
            Registry.RegisterFileExtension(CatapultFileExtensions.MetatagSet, "TELTATRO.Catapult.MetaTagSetFile", "CatapultMetaTagSet");
            Registry.RegisterFileExtension(CatapultFileExtensions.Glossary, "TELTATRO.Catapult.GlossaryFile", "CatapultGlossary");
            Registry.RegisterFileExtension(CatapultFileExtensions.IndexLink, "TELTATRO.Catapult.IndexLinkFile", "CatapultIndexLinkSet");
            Registry.RegisterFileExtension(CatapultFileExtensions.PageLayout, "TELTATRO.Catapult.PageLayoutFile", "CatapultPageLayoutFile");
            Registry.RegisterFileExtension(CatapultFileExtensions.MasterPage, "TELTATRO.Catapult.MasterPageFile", "CatapultMasterPage");
            Registry.RegisterFileExtension(CatapultFileExtensions.Project, "TELTATRO.Catapult.ProjectFile", "CatapultProject");
            // Type names do not always follow the identifier's last segment. Here it is
            // FlareProjectPackage, and IndexLink uses CatapultIndexLinkSet, so copy each pair as
            // written when adding or editing entries.
            Registry.RegisterFileExtension(CatapultFileExtensions.ProjectPackage, "TELTATRO.Catapult.ProjectPackage", "FlareProjectPackage");
            Registry.RegisterFileExtension(CatapultFileExtensions.Report, "TELTATRO.Catapult.CatapultReportFile", "CatapultReportFile");
            Registry.RegisterFileExtension(CatapultFileExtensions.SearchFilterSet, "TELTATRO.Catapult.SearchFilterSet", "CatapultSearchFilterSet");
            Registry.RegisterFileExtension(CatapultFileExtensions.Skin, "TELTATRO.Catapult.SkinFile", "CatapultSkin");
            Registry.RegisterFileExtension(CatapultFileExtensions.Snippet, "TELTATRO.Catapult.SnippetFile", "CatapultSnippet");
            Registry.RegisterFileExtension(CatapultFileExtensions.Target, "TELTATRO.Catapult.TargetFile", "CatapultTarget");
            Registry.RegisterFileExtension(CatapultFileExtensions.Toc, "TELTATRO.Catapult.TocFile", "CatapultToc");
            Registry.RegisterFileExtension(CatapultFileExtensions.VariableSet, "TELTATRO.Catapult.VariableSetFile", "CatapultVariableSet");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportCatapultProject, "TELTATRO.Catapult.ProjectImportData", "CatapultProjectImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportWord, "TELTATRO.Catapult.MsWordImportData", "CatapultWordImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportFrame, "TELTATRO.Catapult.FrameMakerImportData", "CatapultFrameMakerImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportDita, "TELTATRO.Catapult.DitaImportData", "CatapultDitaImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportExcel, "TELTATRO.Catapult.MsExcelImportData", "CatapultExcelImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.BatchTarget, "TELTATRO.Catapult.BatchTargetFile", "CatapultBatchTarget");
            Registry.RegisterFileExtension(CatapultFileExtensions.FileTagSet, "TELTATRO.Catapult.FileTagSetFile", "CatapultFileTagSet");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportConfluence, "TELTATRO.Catapult.ConfluenceImportData", "CatapultConfluenceImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportMarkdown, "TELTATRO.Catapult.MarkdownImportData", "CatapultMarkdownImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.RelationshipTable, "TELTATRO.Catapult.RelationshipTable", "CatapultRelationshipTable");
            // Literal extensions resume for the hyphenation, ignored-words, dictionary, log and
            // synonym files, whose identifiers have no Catapult segment.
            Registry.RegisterFileExtension("mchyph", "TELTATRO.TorbeTraHyphenationRuleFile", "TorbeTraHyphenationRuleFile");
            Registry.RegisterFileExtension("mcign", "TELTATRO.IgnoredWordsDictionary", "IgnoredWordsDictionary");
            Registry.RegisterFileExtension("mcdic", "TELTATRO.SpellDictionary", "SpellDictionary");
            Registry.RegisterFileExtension("mclog", "TELTATRO.LogFile", "TorbeTraLogFile");
            Registry.RegisterFileExtension("mcsyns", "TELTATRO.SynonymFile", "TorbeTraSynonymFile");
            // Constant-based entries resume here. The Tbx identifier ends in TbxFile while its
            // type name is CatapultAutoSuggestion, another pair that does not match.
            Registry.RegisterFileExtension(CatapultFileExtensions.Tbx, "TELTATRO.Catapult.TbxFile", "CatapultAutoSuggestion");
            Registry.RegisterFileExtension(CatapultFileExtensions.ImportHtml, "TELTATRO.Catapult.HtmlImportData", "CatapultHtmlImport");
            Registry.RegisterFileExtension(CatapultFileExtensions.ExportProject, "TELTATRO.Catapult.ExportProjectFile", "CatapultExportProject");
            Registry.RegisterFileExtension(CatapultFileExtensions.LanguageSkin, "TELTATRO.Catapult.LanguageSkin", "CatapultLanguageSkin");
            Registry.RegisterFileExtension(CatapultFileExtensions.MicroContent, "TELTATRO.Catapult.MicroContent", "CatapultMicroContent");
        }
	}
}
