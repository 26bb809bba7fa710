/*
 * Wraps one Localization instance in static state that translates keys, fills in placeholders,
 * splits text into lines and picks the current language. Initialize must run first; it builds that
 * instance from a folder next to the executing assembly and clears the current language. A
 * language must then be chosen through SelectLanguage, SelectDefaultLanguage or
 * LoadLanguageConfig, or lookups in the current language fail inside Translate and return the
 * error marker. The language list is rebuilt from the Localization on every query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using quateza.Sdk.Localization;
using quateza.Sdk.Localization.MultiLanguage;
using quateza.Sdk.Localization.MultiLanguage.Exceptions;
using System.Globalization;
using log4net;
using System.Reflection;

internal static class Translator
{
   private static quateza.Sdk.Localization.Localization s_quatezaLocalization;
   private static LanguageDescriptor s_currentLanguage;
   private static readonly ILog s_logger = LogManager.GetLogger(StringResolver.GetString(-378118253));


   #region constructor index
   /// <summary>
   /// index localization dir and reset the current language
   /// </summary>
   public static void Initialize()
   {
      DirectoryInfo di;
      try 
      {
         // Takes the first subdirectory that matches the resolved pattern; if none matches, the
         // [0] index throws, and the catch logs it and uses a fixed fallback path.
         di = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.GetDirectories(StringResolver.GetString(-378118234))[0];
      }
      catch (Exception e)
      {
         s_logger.Error(StringResolver.GetString(-378118222), e);
         di = new DirectoryInfo(StringResolver.GetString(-378118554));
      }
      s_quatezaLocalization = new quateza.Sdk.Localization.Localization(di.FullName);
      s_quatezaLocalization.Changed += sender => s_logger.Info(StringResolver.GetString(-378118171));
      s_quatezaLocalization.Crashed += (sender, e) => s_logger.Error(StringResolver.GetString(-378118264), e);
      s_currentLanguage = null;
   }
   #endregion

   #region public translation api3, requires initialization
   public static string Translate(string sId)
   {
      // All single-key calls look up under the same resolved parent key.
      return Translate(StringResolver.GetString(-378118536), sId);
   }

   public static string Translate(string sId, string[] Aps3Format)
   {
      return Translate(StringResolver.GetString(-378118536), sId, Aps3Format);
   }

   public static string TranslateQualified(String csParent, LanguageDescriptor sLanguage)
   {
      try
      {
         // Text without the resolved prefix, compared ignoring case, comes back unchanged as
         // literal text.
         if (!csParent.StartsWith(StringResolver.GetString(-378118641), StringComparison.InvariantCultureIgnoreCase)) 
         {
            return csParent;
         }
         else
         {
            // The rest is split on a separator with empty pieces dropped, so prefix, a, separator,
            // separator, b still yields parent a and id b, while a third piece fails the count
            // check.
            String[] ids = csParent.Substring(StringResolver.GetString(-378118641).Length).Split(new String[]{StringResolver.GetString(-378118632)}, StringSplitOptions.RemoveEmptyEntries);
            if (ids.Length != 2) throw new ApplicationException(StringResolver.GetString(-378118640));
            return Translate(ids[0], ids[1], sLanguage);
         }
      }
      catch (Exception ex)
      {
         // Every failure here, including a null csParent, is rethrown as an ApplicationException
         // that carries the input text; lookup errors never arrive here because Translate catches
         // them itself.
         throw new ApplicationException(StringResolver.GetString(-378118459) + csParent + StringResolver.GetString(-378119045), ex);
      }
   }

   public static string Translate(string csParent, string sId)
   {
      // While s_currentLanguage is null, sLanguage.Iso throws inside the try below, and the call
      // logs the failure and returns the error marker.
      return Translate(csParent, sId, s_currentLanguage);
   }

   public static string Translate(string csParent, string sId, LanguageDescriptor sLanguage)
   {
      try
      {
         return s_quatezaLocalization.T(sLanguage.Iso, csParent, sId);
      }
      catch (Exception e)
      {
         string msg = StringResolver.GetString(-378118406) + (csParent == null ? StringResolver.GetString(-378118506) : csParent) + StringResolver.GetString(-378118487) + (sId == null ? StringResolver.GetString(-378118506) : sId);
         // For the listed localization exception types, the log text becomes the exception's own
         // text; other failures log the parent and the id, with a resolved placeholder standing
         // for null.
         if (e is MissingLanguageException || e is TranslationParentKeyException || e is TranslationSubParentKeyException || e is TranslationCategoryKeyException || e is TranslationNameKeyException)
         {
            msg = e.ToString() + StringResolver.GetString(-378118487) + e.Message;
         }
         s_logger.Error(msg);
         return StringResolver.GetString(-378118494);
      }
   }

   public static string Translate(string csParent, string sId, String[] Aps3Format)
   {
      String ps3Translation = Translate(csParent, sId);
      if (ps3Translation == StringResolver.GetString(-378118494)) return ps3Translation;
      StringBuilder sb = new StringBuilder();
      // Cuts the translation at each placeholder token and fills the gaps with arguments in order:
      // two tokens and one argument give piece 1, argument 1, piece 2, the token itself, piece 3.
      String[] puStringFormatter = ps3Translation.Split(new string[] { StringResolver.GetString(-378119860) }, StringSplitOptions.None);
      for (int i = 0; i < puStringFormatter.Length; i++)
      {
         sb.Append(puStringFormatter[i]);
         if (i != (puStringFormatter.Length - 1))
         {
            sb.Append(i < Aps3Format.Length ? Aps3Format[i] : StringResolver.GetString(-378119860));
         }
      }
      return sb.ToString();
   }

   public static string[] TranslateLines(string csParent, string sId)
   {
      String ps3Translation = Translate(csParent, sId);
      if (ps3Translation == StringResolver.GetString(-378118494)) return new String[] { ps3Translation };
      // Empty lines are dropped, so an empty translation gives an empty array; the error marker
      // comes back as a one-element array.
      return ps3Translation.Split(new string[]{ StringResolver.GetString(-378119872) }, StringSplitOptions.RemoveEmptyEntries);
   }
   #endregion

   #region public methods manages current language
   public static LanguageDescriptor GetCurrentLanguage()
   {
      return s_currentLanguage;
   }

   public static LanguageDescriptor[] GetAvailableLanguages()
   {
      List<LanguageDescriptor> hpLanguageList = new List<LanguageDescriptor>();
      foreach (String sIsoLnaguage in s_quatezaLocalization.AvailableLanguages)
      {
         // The display name and the right-to-left flag come from fixed keys in each language's own
         // translations; XmlConvert.ToBoolean throws FormatException on anything other than true,
         // false, 1 or 0, and that exception is not caught here.
         hpLanguageList.Add(new LanguageDescriptor { Iso = sIsoLnaguage, Name = s_quatezaLocalization.T(sIsoLnaguage, StringResolver.GetString(-378119846), StringResolver.GetString(-378119826)), Rtl = XmlConvert.ToBoolean(s_quatezaLocalization.T(sIsoLnaguage, StringResolver.GetString(-378119846), StringResolver.GetString(-378119839))) });
      }
      return hpLanguageList.ToArray();
   }

   public static Boolean IsLanguageAvailable(String sIso)
   {
      return FindLanguage(sIso) != null;
   }

   public static LanguageDescriptor FindLanguage(String sIso)
   {
      // Compares trimmed, lower-cased ISO codes against a freshly rebuilt list and returns the
      // first match; a null sIso throws.
      foreach (LanguageDescriptor hpLanguage in GetAvailableLanguages())
      {
         if (hpLanguage.Iso.Trim().ToLower() == sIso.Trim().ToLower())
         {
            return hpLanguage;
         }
      }
      return null;
   }

   public static void SelectLanguage(String sIso)
   {
      // Falls back to the resolved default ISO, then to the first available language; with no
      // languages at all, the previous selection stays.
      if (IsLanguageAvailable(sIso))
      {
         s_currentLanguage = FindLanguage(sIso);
      }
      else if (IsLanguageAvailable(StringResolver.GetString(-378119813)))
      {
         s_currentLanguage = FindLanguage(StringResolver.GetString(-378119813));
      }
      else if (GetAvailableLanguages().Length != 0)
      {
         s_currentLanguage = GetAvailableLanguages()[0];
      }
   }

   public static void SelectDefaultLanguage()
   {
      SelectLanguage(StringResolver.GetString(-378119813));
   }
   #endregion
   /// <summary>
   /// Returns true when a configured user or global language was set but is not available.
   /// </summary>
   public static Boolean LoadLanguageConfig()
   {
      Boolean hasDefaultLanguageError = false;
      // The user setting counts only when it is non-empty and not disabled by the global
      // DisableUserConfig attribute; a successful user pick returns false at once.
      if (AppConfiguration.UserConfig.Configuration().DefaultLngIso1().Value.Length > 0)
      {
         if (AppConfiguration.GlobalConfig.Configuration().Client().DefaultLngIso1().Attribute_DisableUserConfig)
         {
            s_logger.Info(StringResolver.GetString(-378119924));
         }
         else
         {
            if (IsLanguageAvailable(AppConfiguration.UserConfig.Configuration().DefaultLngIso1().Value))
            {
               SelectLanguage(AppConfiguration.UserConfig.Configuration().DefaultLngIso1().Value);
               return false;
            }
            else
            {
               hasDefaultLanguageError = true;
               s_logger.Warn(StringResolver.GetString(-378119699) + AppConfiguration.UserConfig.Configuration().DefaultLngIso1().Value + StringResolver.GetString(-378119695));
            }
         }
      }

      // The global value needs at least two characters. For example, an unavailable user value
      // plus an available global one selects the global language and returns true.
      if (AppConfiguration.GlobalConfig.Configuration().Client().DefaultLngIso1().Value.Length > 1)
      {
         if (IsLanguageAvailable(AppConfiguration.GlobalConfig.Configuration().Client().DefaultLngIso1().Value))
         {
            SelectLanguage(AppConfiguration.GlobalConfig.Configuration().Client().DefaultLngIso1().Value);
            return hasDefaultLanguageError;
         }
         else
         {
            hasDefaultLanguageError = true;
            s_logger.Warn(StringResolver.GetString(-378119699) + AppConfiguration.GlobalConfig.Configuration().Client().DefaultLngIso1().Value + StringResolver.GetString(-378119695));
         }
      }

      // Next tries the current culture name, then its part before the first resolved separator,
      // and last the default through SelectLanguage's fallback chain.
      String sDefaultLngIso = CultureInfo.CurrentCulture.Name;
      if (IsLanguageAvailable(sDefaultLngIso))
      {
         SelectLanguage(sDefaultLngIso);
         return hasDefaultLanguageError;
      }
      if (sDefaultLngIso.Contains(StringResolver.GetString(-378119782)))
      {
         String sLng = sDefaultLngIso.Split(new string[] { StringResolver.GetString(-378119782) }, StringSplitOptions.None)[0];
         if (IsLanguageAvailable(sLng))
         {
            SelectLanguage(sLng);
            return hasDefaultLanguageError;
         }
      }
      SelectDefaultLanguage();
      return hasDefaultLanguageError;
   }
}
