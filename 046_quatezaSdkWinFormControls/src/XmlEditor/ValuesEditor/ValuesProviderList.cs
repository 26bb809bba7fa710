/*
 * Holds providers searched in order, first match wins, with an optional fallback when none match.
 * Two factories build the standard lists: value editing, with the string-list provider as
 * fallback, and secret handling with only Sec2EncProvider and no fallback, so FindProviderFor can
 * return null there.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public class ValuesProviderList : List<AbstractValuesProvider>
  {
    private AbstractValuesProvider defaultValuesProvider;

    public ValuesProviderList(AbstractValuesProvider defaultValuesProvider)
    {
      DefaultValuesProvider_init(defaultValuesProvider);
    }

    public AbstractValuesProvider DefaultValuesProvider
    {
      get { return defaultValuesProvider; }
    }

    private void DefaultValuesProvider_init(AbstractValuesProvider value)
    {
      this.defaultValuesProvider = value;
    }

    public static ValuesProviderList GetDefaultValuesProviderList()
    {
      // Order here is lookup order: the file markers are tested before the "min..max" pattern.
      return new ValuesProviderList(new SimpleStringListValuesProvider()) {
                new FileSelectorValuesProvider(),
                new IntRangeValuesProvider(),
            };
    }

    public static ValuesProviderList GetDefaultSecProviderList()
    {
      return new ValuesProviderList(null) {
                new Sec2EncProvider(),
            };
    }

    /// <summary>
    /// Concatenates each listed provider's Assemblies without removing duplicates; null arrays are
    /// skipped and the default provider is not included.
    /// </summary>
    public List<String> GetAllAssemblyDefinitions()
    {
      List<String> result = new List<string>();
      foreach (AbstractValuesProvider provider in this)
      {
        if (provider.Assemblies == null)
          continue;
        result.AddRange(provider.Assemblies);
      }
      return result;
    }

    /// <summary>
    /// Null entries are skipped; the first provider whose Lookup returns true wins, otherwise
    /// DefaultValuesProvider is returned, which may be null.
    /// </summary>
    public AbstractValuesProvider FindProviderFor(String varName, XmlAttribute attribute, XmlNode node)
    {
      foreach (AbstractValuesProvider provider in this)
      {
        if (provider == null)
          continue;
        if (provider.Lookup(varName, attribute, node))
          return provider;
      }

      return DefaultValuesProvider;
    }
  }
}
