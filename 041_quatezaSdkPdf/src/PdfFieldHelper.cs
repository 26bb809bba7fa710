/*
 * Reads and rewrites custom settings stored under a field's "cSIGKeys" entry, where each setting
 * is a sub-dictionary whose key name carries the value. GetFieldSettings collects the three known
 * settings through TryGetFieldSetting. ValidateFieldSettings checks each collected value through
 * IsValidFieldSetting, which can rename a "cSIGf-" key in the document to that value. Both readers
 * first pass the field through EnsureCompatible, so only check box and radio fields get further.
 */
using pdftron.SDF;
using System;
using System.Collections.Generic;

internal static class PdfFieldHelper
{
  private static void EnsureCompatible(pdftron.PDF.Field existingField)
  {
    // Any type other than check box or radio throws ApplicationException before the document is
    // read.
    pdftron.PDF.Field.Type type = existingField.GetType();
    if (type != pdftron.PDF.Field.Type.e_check && type != pdftron.PDF.Field.Type.e_radio)
      throw new ApplicationException(string.Format("A forbidden field type [{0}] was encountered within the key hierarchy. Only text form fields and signature fields are allowed.", type));
  }

  /// <summary xml:lang="de-AT">
  /// Prüft ob ein Feldname das bekannte Muster hat
  /// </summary>
  /// <param name="fieldKeyName">Der zu untersuchende Name</param>
  public static bool IsSignatureFieldType(string fieldKeyName)
  {
    return "cSIGf-".Equals(fieldKeyName, StringComparison.InvariantCultureIgnoreCase);
  }

  public static bool IsPlaceholderName(string fieldKeyName)
  {
    return "cSIGf-useBI".Equals(fieldKeyName, StringComparison.InvariantCultureIgnoreCase);
  }

  /// <summary xml:lang="de-AT">
  /// Ermittelt (vorhandene) Biometrie-Zeichenparameter zu einem Feld
  /// </summary>
  /// <param name="fieldToSign">Feld, dessen Wert gelesen und/oder dessen Muster verwendet wird</param>
  public static Dictionary<string, string> GetFieldSettings(pdftron.PDF.Field fieldToSign)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    // A key is added only when TryGetFieldSetting succeeds, which happens whenever the lookup
    // chain does not throw.
    foreach (string expectedCustomFieldKey in new string[3]
    {
      "useBI",
      "useWH",
      "drawParam"
    })
    {
      string value;
      if (PdfFieldHelper.TryGetFieldSetting(fieldToSign, expectedCustomFieldKey, out value))
        dictionary.Add(expectedCustomFieldKey, value);
    }
    return dictionary;
  }

  public static bool TryGetFieldSetting(pdftron.PDF.Field renderedSigField, string expectedCustomFieldKey, out string returnValue)
  {
    Obj settingObj;
    PdfFieldHelper.EnsureCompatible(renderedSigField);
    // Any failure along the lookup chain, such as a missing entry, is caught and reported as false
    // with an empty value.
    try
    {
      settingObj = renderedSigField.GetSDFObj().Get("cSIGKeys").Value().Get(expectedCustomFieldKey).Value();
    }
    catch
    {
      returnValue = string.Empty;
      return false;
    }
    // Returns the first key name that is not "cSIGf-useBI". A non-dictionary, an empty dictionary,
    // or one holding only that name falls through to the default "cSIGf-" and still returns true,
    // so false only means the lookup failed.
    if (settingObj.IsDict())
    {
      DictIterator dictIterator = settingObj.GetDictIterator();
      while (dictIterator.HasNext())
      {
        if (!PdfFieldHelper.IsPlaceholderName(dictIterator.Key().GetName()))
        {
          returnValue = dictIterator.Key().GetName();
          return true;
        }
        dictIterator.Next();
      }
    }
    returnValue = "cSIGf-";
    return true;
  }

  public static void ValidateFieldSettings(Dictionary<string, string> fieldParams, pdftron.PDF.Field renderedSigField)
  {
    foreach (KeyValuePair<string, string> keyValuePair in fieldParams)
    {
      // IsValidFieldSetting runs first for every entry, so its renaming side effect also happens
      // for "drawParam" and "useWH". Entries with those two keys are accepted even when it returns
      // false.
      if (PdfFieldHelper.IsValidFieldSetting(keyValuePair.Value, renderedSigField, keyValuePair.Key) || keyValuePair.Key.Equals("drawParam", StringComparison.InvariantCultureIgnoreCase) || keyValuePair.Key.Equals("useWH", StringComparison.InvariantCultureIgnoreCase))
        continue;
      throw new ApplicationException("Signature field 'cSigf-" + renderedSigField.GetName() + "' has forbidden custom field value entry. Key/Value: " + keyValuePair.Key + "/" + keyValuePair.Value + ".");
    }
  }

  public static bool IsValidFieldSetting(string currentValue, pdftron.PDF.Field renderedSigField, string expectedCustomFieldKey)
  {
    Obj settingObj;
    PdfFieldHelper.EnsureCompatible(renderedSigField);
    // A value equal to "cSIGf-" (any case) is accepted as is, without touching the document.
    if (PdfFieldHelper.IsSignatureFieldType(currentValue))
      return true;
    try
    {
      settingObj = renderedSigField.GetSDFObj().Get("cSIGKeys").Value().Get(expectedCustomFieldKey).Value();
    }
    catch
    {
      return false;
    }
    if (settingObj.IsDict())
    {
      DictIterator dictIterator = settingObj.GetDictIterator();
      while (dictIterator.HasNext())
      {
        // Renames the first "cSIGf-" key in place to the supplied value, changing the document.
        // With no such key, a non-dictionary or a failed lookup, the value is rejected.
        if (PdfFieldHelper.IsSignatureFieldType(dictIterator.Key().GetName()))
        {
          dictIterator.Key().SetName(currentValue);
          return true;
        }
        dictIterator.Next();
      }
    }
    return false;
  }
}
