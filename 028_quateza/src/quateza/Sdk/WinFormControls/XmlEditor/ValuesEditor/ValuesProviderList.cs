/*
 * Holds the providers consulted in order for each XML attribute, plus a fallback. FindProviderFor
 * returns the first entry whose Lookup accepts the attribute, skipping null entries. If none
 * accepts it, it returns the default provider.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public class ValuesProviderList : List<AbstractValuesProvider>
    {
        AbstractValuesProvider defaultValuesProvider;
        public ValuesProviderList(AbstractValuesProvider defaultValuesProvider)
        {
            this.DefaultValuesProvider = defaultValuesProvider;
        }

        public AbstractValuesProvider DefaultValuesProvider
        {
            get { return this.defaultValuesProvider; }
            private set { this.defaultValuesProvider = value; }
        }

        public static ValuesProviderList GetDefaultValuesProviderList()
        {
            // File and int-range providers are tried first, and the string-list provider, which
            // accepts anything, is the default; so 1..10 goes to the int range, while text
            // matching neither goes to the string list.
            return new ValuesProviderList(new SimpleStringListValuesProvider()) {
                new FileSelectorValuesProvider(),
                new IntRangeValuesProvider()
            };

        }
        public static ValuesProviderList GetDefaultSecProviderList()
        {
            // With a null default, FindProviderFor returns null for any attribute other than
            // ##sec2##.
            return new ValuesProviderList(null) {
                new Sec2EncProvider()
            };
        }

        /// <summary>
        /// Duplicates across providers are kept, and a null Assemblies array is skipped.
        /// </summary>
        public List<string> GetAllAssemblyDefinitions()
        {
            AbstractValuesProvider avp = null;

            List<string> all = new List<string>();

            foreach (AbstractValuesProvider x in this)
            {
                avp = x;
                if (avp.Assemblies != null)
                    all.AddRange(avp.Assemblies);
            }

            return all;
        }

        public AbstractValuesProvider FindProviderFor(string varName, XmlAttribute attribute, XmlNode node)
        {
            AbstractValuesProvider avp = null;
            foreach (AbstractValuesProvider x in this)
            {
                avp = x;
                if (avp != null)
                {
                    if (avp.Lookup(varName, attribute, node))
                    {
                        return avp;
                    }
                }
            }

            return this.DefaultValuesProvider;
        }
    }

}
