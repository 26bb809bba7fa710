namespace Quateza.Sdk.Localization_NetStandard
{
    /// <summary>
    /// Texts of this assembly's resource file, which is not part of the sources.
    /// </summary>
    internal static class Resources
    {
        internal static string TranslationCategoryKeyException_ => "{0} [{1}]-[{2}]-[{3}]";
        internal static string TranslationNameKeyException_ => "{0} [{1}]-[{2}]-[{3}]-[{4}]";
        internal static string name => "name";
        internal static string no_appropriate_entry_found => "No translation for key found!";
        internal static string no_iso => "no iso specified";
        internal static string no_language_file => "not a language file";
        internal static string no_language_translation_available => "no translation available for language";
        internal static string the_directory_does_not_extist => "The directory does not exist: ";
        internal static string translation_already_containing_language => "The translations already contain the language ";
        internal static string translation_already_containing_language_use_other => ", use another key.";
        internal static string xml_entry_corrupted => "A key must occur only once and may not differ in case!";
    }
}
