using System;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Extension to the <see cref="Lazy{T}" /> class. It allows to pass the <see cref="XElement"/>
	/// to the element, which gets the value. In this way the element can be lazily parsed (while parsing the workstep configuration, an object is only etablished once it is accessed).
	/// To allow lazy parsing a child elements need to be defined as this class. For example if you perform the following operation;
	/// <code>element.ChildElement = new ChildElement(xElement);</code>
	/// The xml would be parsed directly, because to establish new ChildElement the xml needs to be parsed. To allow it to be parsed lazily this class is used.
	/// <code>element.ChildElement = new LazyElement&lt;ChildElement&gt;(xElement);</code>
	/// This class allows to pass data to the constructor of the class it stands for. The constructor of the new class is called using <see cref="Activator.CreateInstance(Type, object[])"/>.
	/// As long as the value has not been created, the original <see cref="XElement"/> is written to the document; otherwise the value itself is written.
	/// </summary>
	/// <typeparam name="T">
	/// The type to hold the value
	/// </typeparam>
	public class LazyElement<T> where T : LazyConfigElement
    {
	    private readonly Lazy<T> _configElement;
	    private readonly XElement _root;

	    public T Value => _configElement.Value;

	    /// <summary>
	    /// Tells wether the value has been created
	    /// </summary>
	    /// <returns>
	    /// True, if the value has been created. False otherwise
	    /// </returns>
	    public bool IsValueCreated()
	    {
		    return _configElement.IsValueCreated;
	    }

	    /// <summary>
	    /// Parses on first access to Value by calling T's constructor that takes a single XElement.
	    /// Until then AppendToDocument writes this root unchanged.
	    /// </summary>
	    public LazyElement(XElement root)
	    {
		    _root = root;
		    _configElement = new Lazy<T>(() =>
		    {
			    try
			    {
				    return Activator.CreateInstance(typeof(T), new object[] { root }) as T;
			    }
			    catch (TargetInvocationException e)
			    {
				    // Activator wraps constructor exceptions in TargetInvocationException. Whether
				    // the inner exception is rethrown, so callers see the parse error itself, is
				    // decided by WorkstepConfigurationParser.Lazy.
				    if (WorkstepConfigurationParser.Lazy.ThrowInnerException(e))
				    {
					    throw e.InnerException;
				    }
				    throw;
			    }
		    });
	    }

        /// <summary>
        /// Same as the single-argument form, but T needs a constructor taking (XElement, bool).
        /// Here the inner exception is always rethrown when present.
        /// </summary>
        public LazyElement(XElement root, bool allowUpdatingFromDocumentField)
		{
            _root = root;
            _configElement = new Lazy<T>(() =>
            {
                try
                {
                    return Activator.CreateInstance(typeof(T), new object[] { root, allowUpdatingFromDocumentField}) as T;
                }
                catch (TargetInvocationException e)
                {
                    if (e.InnerException != null)
                    {
                        throw e.InnerException;
                    }
                    throw;
                }
            });
		}


        /// <summary>
        /// No root is kept, so AppendToDocument always builds the value and writes it.
        /// </summary>
        public LazyElement(object o)
        {
            _configElement = new Lazy<T>(() =>
            {
                try
                {
                    return Activator.CreateInstance(typeof(T), new object[] { o }) as T;
                }
                catch (TargetInvocationException e)
                {
                    if (WorkstepConfigurationParser.Lazy.ThrowInnerException(e))
                    {
                        throw e.InnerException;
                    }
                    throw;
                }
            });
        }

		/// <summary>
		/// With no root, T is built through its parameterless constructor on first use, and writing
		/// always forces that.
		/// </summary>
		public LazyElement()
		{
			_configElement = new Lazy<T>();
		}

		public void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			//if the value has been created or there is no root element, the value is written. Otherwise the root element is used.
			if (_configElement.IsValueCreated || _root == null)
			{
				_configElement.Value.AppendToDocument(writer, outputDefinition);
			}
			else
			{
				_root.WriteTo(writer);
			}
		}
	}
}
