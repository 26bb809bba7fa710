/*
 * Reads signing-related settings from the global and user configuration and turns them into values
 * callers can use directly. Most getters start from the global value and return a fallback when
 * reading or parsing throws. Two text getters let a non-empty user value replace the global one
 * unless the global entry disables user config.
 */
using System;
using System.Security.Principal;
using System.Xml;
using log4net;
using quateza.client.Classes.PdfHandling.Types;

internal sealed class SettingsReader : AppConfigFile
{
	public SettingsReader(XmlDocument document) : base(document)
	{
		// The existing double converter is removed before DoubleConverter is added, so double
		// values go through DoubleConverter.
		this.RemoveConverter(typeof(double));
		this.AddConverter<double>(new DoubleConverter());
	}

	public string GetSignatureText()
	{
		string result;
		try
		{
			string value = AppConfiguration.GlobalConfig.GetRootSection().GetDeviceServiceUri().Value;
			// Example: global value A and user value B with user config not disabled gives B; an
			// empty user value, or the disable flag set, keeps A. Any exception returns an empty
			// string.
			if (!AppConfiguration.GlobalConfig.GetRootSection().GetDeviceServiceUri().Attribute_DisableUserConfig && !string.IsNullOrEmpty(AppConfiguration.UserConfig.GetRootSection().GetDeviceServiceUri().Value))
			{
				value = AppConfiguration.UserConfig.GetRootSection().GetDeviceServiceUri().Value;
			}
			result = value;
		}
		catch (Exception)
		{
			result = string.Empty;
		}
		return result;
	}

	public string GetSignatureLabel()
	{
		string result;
		try
		{
			string value = AppConfiguration.GlobalConfig.GetRootSection().GetDeviceServiceCertificateAffiliation().Value;
			// The disable flag comes from the global device-service affiliation entry, while the
			// override value comes from the user's certificate affiliation entry.
			if (!AppConfiguration.GlobalConfig.GetRootSection().GetDeviceServiceCertificateAffiliation().Attribute_DisableUserConfig && !string.IsNullOrEmpty(AppConfiguration.UserConfig.GetRootSection().GetUserCertificateAffiliation().Value))
			{
				value = AppConfiguration.UserConfig.GetRootSection().GetUserCertificateAffiliation().Value;
			}
			result = value;
		}
		catch (Exception)
		{
			result = string.Empty;
		}
		return result;
	}

	public string GetSignerIdentity()
	{
		string text = AppConfiguration.GlobalConfig.GetRootSection().GetDeviceKey().Value;
		// When the key matches the fixed marker (compared lower-cased), the current Windows
		// account name is used instead, cut to the text after the last separator; the +1 skips one
		// character, the separator itself.
		if (text.ToLower().Equals(StringResolver.GetString(-378122395)))
		{
			text = WindowsIdentity.GetCurrent().Name;
			if (text.Contains(StringResolver.GetString(-378122382)))
			{
				text = text.Substring(text.LastIndexOf(StringResolver.GetString(-378122382)) + 1, text.Length - text.LastIndexOf(StringResolver.GetString(-378122382)) - 1);
			}
		}
		return text;
	}

	public bool HasCredentials()
	{
		// True only when both the certificate file name and the alias are non-empty.
		return !string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetRootSection().GetSigningCryptoService().GetCertificateFileName().Value) && !string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetRootSection().GetSigningCryptoService().GetCertificateAlias().Value);
	}

	public SignMethod GetTabletSignMethod()
	{
		try
		{
			string text = AppConfiguration.GlobalConfig.GetRootSection().GetSignMethodTablet().Value;
			SignMethod signMethod = SignMethodParser.ParseSignMethod(text ?? string.Empty);
			// Ask is never passed on from here: it becomes TabletPOSinline, which is also the
			// result when reading or parsing throws.
			if (signMethod == SignMethod.Ask)
			{
				signMethod = SignMethod.TabletPOSinline;
			}
			return signMethod;
		}
		catch (Exception ex)
		{
			SettingsReader.log.Error(StringResolver.GetString(-378122486), ex);
		}
		return SignMethod.TabletPOSinline;
	}

	public SignMethod GetStampSignMethod()
	{
		try
		{
			string text = AppConfiguration.GlobalConfig.GetRootSection().GetSignMethodTabletPdfImage().Value;
			SignMethod signMethod = SignMethodParser.ParseSignMethod(text ?? string.Empty);
			if (signMethod == SignMethod.Ask)
			{
				signMethod = SignMethod.Stamp;
			}
			return signMethod;
		}
		catch (Exception ex)
		{
			SettingsReader.log.Error(StringResolver.GetString(-378122294), ex);
		}
		return SignMethod.Stamp;
	}

	public SignMethod GetDefaultSignMethod()
	{
		try
		{
			// Unlike the two getters above, this returns Ask as parsed, and Ask is also the
			// fallback after an error.
			string value = AppConfiguration.GlobalConfig.GetRootSection().GetSignMethodPc().Value;
			return SignMethodParser.ParseSignMethod(value ?? string.Empty);
		}
		catch (Exception ex)
		{
			SettingsReader.log.Error(StringResolver.GetString(-378122294), ex);
		}
		return SignMethod.Ask;
	}

	private static readonly log4net.ILog log = LogManager.GetLogger(StringResolver.GetString(-378122411));
}
