/*
 * An abstract base that keeps the XML element it was built from in Root for subclasses to read
 * later; the parameterless constructor leaves Root null.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    [DataContract(Namespace = NameSpace, Name = "LazyConfigElement")]
    public abstract class LazyConfigElement : ConfigElement
    {
        [DataMember]
        protected readonly XElement Root;

        protected LazyConfigElement()
        {
        }

        protected LazyConfigElement(XElement root)
        {
            Root = root;
        }
    }
}
