namespace quateza.WorkstepController.Types.SignAnywhere {
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using quateza.WorkstepController.Types;

/// <summary>Contains information about client view preferences.</summary>
public class ViewerPreferences : ConfigElement {

	/// <summary>
	/// Same root name as the implementation class so both read and write the same element.
	/// </summary>
	public const string XmlRoot = "ViewerPreferences";
	public const string XmlPreferenceSaveSignatureLog = "PreferenceSaveSignatureLog";

	/// <summary>Implemented preferences which are not available as explicit .NET property.</summary>
	public Dictionary<string, string> Preferences {
		// Every property access forces the lazy element to load, so even reading a preference
		// parses the underlying XML.
		get => _lazyElement.Value.Preferences;
		set => _lazyElement.Value.Preferences = value;
	}

	/// <summary>Enables the sending of postMessages that contain information about the viewers visible area.</summary>
	public bool SendVisibleArea {
		get => _lazyElement.Value.SendVisibleArea;
		set => _lazyElement.Value.SendVisibleArea = value;
	}

	/// <summary>Restricts the domain a postMessage is sent to that is containing the visible area size of the widget (For example: "https://my-domain.corp" or "*").</summary>
	public string AllowedDomainForSendVisibleArea {
		get => _lazyElement.Value.AllowedDomainForSendVisibleArea;
		set => _lazyElement.Value.AllowedDomainForSendVisibleArea = value;
	}

	private LazyElement<ViewerPreferencesImplementation> _lazyElement;

	/// <summary>
	/// allowUpdatingFromDocumentField is accepted but not used; parsing is deferred until first
	/// access through the lazy element.
	/// </summary>
	public static ViewerPreferences FromXElement(XElement root, bool allowUpdatingFromDocumentField = false) {
		return new ViewerPreferences {
			_lazyElement = new LazyElement<ViewerPreferencesImplementation>(root)
		};
	}

	public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
		// Writing is delegated to the lazy wrapper.
		_lazyElement.AppendToDocument(writer, outputDefinition);
	}

	public ViewerPreferences() {
		_lazyElement = new LazyElement<ViewerPreferencesImplementation>();
	}

}
}
