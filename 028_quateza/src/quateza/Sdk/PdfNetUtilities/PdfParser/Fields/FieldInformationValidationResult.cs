using System;
using System.Collections.Generic;
using System.Text;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Fields
{
	/// <summary>
	/// Contains information about validation for a <see cref="FieldInformationCollection"/>.
	/// It provides details about missing required parameter per field information entry, as
	/// well as about the unsupported parameters.
	/// </summary>
	public class FieldInformationValidationResult
	{
		private readonly FieldInformationCollection fieldInformationCollection;
		private readonly List<FieldInformationValidationResultEntry> fieldsWithDuplicateParams;
		private readonly List<FieldInformationValidationResultEntry> fieldsWithMissingRequired;
		private readonly List<FieldInformationValidationResultEntry> fieldsWithUnsupported;
		private readonly List<string> requiredParameters;
		private readonly List<string> supportedParameters;

		/// <summary>
		/// Shared by both public constructors. It rejects a null collection and turns null
		/// parameter lists into empty ones, so RequiredParameters and SupportedParameters never
		/// return null.
		/// </summary>
		protected FieldInformationValidationResult(FieldInformationCollection fic, List<string> requiredParameters, List<string> supportedParameters)
		{
			if(fic == null)
				throw new ArgumentNullException("Field information collection is null.");

			this.fieldInformationCollection = fic;
			this.requiredParameters = requiredParameters;
			this.supportedParameters = supportedParameters;

			if(this.requiredParameters == null)
				this.requiredParameters = new List<string>();
			if(this.supportedParameters == null)
				this.supportedParameters = new List<string>();
		}

		/// <summary>
		/// Initializes an instance of <see cref="FieldInformationValidationResult"/>.
		///
		/// This constructor automatically calculates which field informations lack
		/// required parameters, have unsupported parameters.
		/// </summary>
		/// <param name="fic"><see cref="FieldInformationCollection"/> to validate against.</param>
		/// <param name="requiredParameters">List of parameters required.</param>
		/// <param name="supportedParameters">List of parameters supported.</param>
		/// <param name="ignoreCase">True if validation is to be done case insensitive.</param>
		public FieldInformationValidationResult(FieldInformationCollection fic,
			List<string> requiredParameters, List<string> supportedParameters, bool ignoreCase)
			: this(fic, requiredParameters, supportedParameters)
		{
			// Each check walks the whole collection independently and always returns a new list,
			// so none of the three result lists is null.
			fieldsWithUnsupported = GetFieldsWithUnsupportedParameters(ignoreCase);
			fieldsWithMissingRequired = GetFieldsWithMissingRequiredParameters(ignoreCase);
			fieldsWithDuplicateParams = GetFieldsWithDuplicateParameters(ignoreCase);
		}

		/// <summary>
		/// Initializes an instance of <see cref="FieldInformationValidationResult"/>.
		///
		/// This constructor lets you manually specify which field informations are missing
		/// required parameters, have unsupported parameters and have duplicate parameters.
		/// </summary>
		/// <param name="fic"><see cref="FieldInformationCollection"/> to validate against.</param>
		/// <param name="requiredParameters">List of parameters required.</param>
		/// <param name="supportedParameters">List of parameters supported.</param>
		/// <param name="fieldsWithMissingRequired">Which field informations have missing required parameters.</param>
		/// <param name="fieldsWithUnsupported">Which field informations have unsupported parameters.</param>
		/// <param name="fieldsWithDuplicateParams">Which field informations have duplicate parameters.</param>
		public FieldInformationValidationResult(FieldInformationCollection fic,
			List<string> requiredParameters, List<string> supportedParameters,
			List<FieldInformationValidationResultEntry> fieldsWithMissingRequired,
			List<FieldInformationValidationResultEntry> fieldsWithUnsupported,
			List<FieldInformationValidationResultEntry> fieldsWithDuplicateParams)
			: this(fic, requiredParameters, supportedParameters)
		{
			// The lists are stored as given, not copied. Only a null list is replaced with an
			// empty one.
			this.fieldsWithMissingRequired = fieldsWithMissingRequired;
			this.fieldsWithUnsupported = fieldsWithUnsupported;
			this.fieldsWithDuplicateParams = fieldsWithDuplicateParams;

			if (this.fieldsWithMissingRequired == null)
				this.fieldsWithMissingRequired = new List<FieldInformationValidationResultEntry>();
			if (this.fieldsWithUnsupported == null)
				this.fieldsWithUnsupported = new List<FieldInformationValidationResultEntry>();
			if (this.fieldsWithDuplicateParams == null)
				this.fieldsWithDuplicateParams = new List<FieldInformationValidationResultEntry>();
		}

		public FieldInformationCollection FieldInformationCollection
		{
			get { return fieldInformationCollection; }
		}

		public List<string> RequiredParameters
		{
			get { return requiredParameters; }
		}

		public List<string> SupportedParameters
		{
			get { return supportedParameters; }
		}

		public List<FieldInformationValidationResultEntry> FieldsWithMissingRequired
		{
			get { return fieldsWithMissingRequired; }
		}

		public List<FieldInformationValidationResultEntry> FieldsWithUnsupported
		{
			get { return fieldsWithUnsupported; }
		}

		public List<FieldInformationValidationResultEntry> FieldsWithDuplicateParams
		{
			get { return fieldsWithDuplicateParams; }
		}

		/// <summary>
		/// Find which field informations do not contain required parameters.
		/// </summary>
		/// <param name="ignoreCase">True if validation is to be done case insensitive.</param>
		/// <returns>List of <see cref="FieldInformationValidationResultEntry"/> indicating missing parameters.</returns>
		private List<FieldInformationValidationResultEntry> GetFieldsWithMissingRequiredParameters(bool ignoreCase)
		{
			// A field is listed at most once, with all of its missing keys together. Null fields
			// are skipped, and fields missing nothing are left out.
			FieldInformation currentFi = null;
			List<FieldInformationValidationResultEntry> results = new List<FieldInformationValidationResultEntry>();
			List<string> missingKeys;
			// foreach field information object
			foreach (FieldInformation fi in FieldInformationCollection)
			{
				currentFi = fi;
				if (currentFi == null)
					continue;

				// find which keys do not exist
				missingKeys = new List<string>();
				foreach (string requiredKey in RequiredParameters)
				{
					if (!currentFi.HasParamater(requiredKey, ignoreCase))
						missingKeys.Add(requiredKey);
				}

				// if there are any missing keys
				if (missingKeys.Count > 0)
					results.Add(new FieldInformationValidationResultEntry(currentFi, missingKeys.ToArray(), ignoreCase));
			}

			// return results
			return results;
		}

		/// <summary>
		/// Find which field informations contain duplicate parameters.
		/// </summary>
		/// <param name="ignoreCase">True if validation is to be done case insensitive.</param>
		/// <returns>List of <see cref="FieldInformationValidationResultEntry"/> indicating duplicate parameters.</returns>
		private List<FieldInformationValidationResultEntry> GetFieldsWithDuplicateParameters(bool ignoreCase)
		{
			FieldInformation currentFi = null;
			List<FieldInformationValidationResultEntry> results = new List<FieldInformationValidationResultEntry>();
			// foreach field information object
			foreach (FieldInformation fi in FieldInformationCollection)
			{
				currentFi = fi;
				if (currentFi == null)
					continue;

				// for all keys or each key if ignoreCase is enabled
				string[] keys = currentFi.AvailableParameters(ignoreCase);
				List<string> duplicateKeys = new List<string>();
				foreach (string key in keys)
				{
					// get parameter values and if there are more than one - the parameter is duplicate
					List<string> paramValues = currentFi.GetParameterValue(key, ignoreCase);
					// A key with no value list is not counted. A key counts as duplicate only when
					// it has more than one value.
					if(paramValues == null)
						continue;
					if (paramValues.Count > 1)
						duplicateKeys.Add(key);
				}

				// if there are any duplicate keys
				if (duplicateKeys.Count > 0)
					results.Add(new FieldInformationValidationResultEntry(currentFi, duplicateKeys.ToArray(), ignoreCase));
			}

			// return results
			return results;
		}


		/// <summary>
		/// Find which field informations contain unsupported parameters.
		/// </summary>
		/// <param name="ignoreCase">True if validation is to be done case insensitive.</param>
		/// <returns>List of <see cref="FieldInformationValidationResultEntry"/> indicating unsupported parameters.</returns>
		private List<FieldInformationValidationResultEntry> GetFieldsWithUnsupportedParameters(bool ignoreCase)
		{
			// A field is listed at most once, with every key not found in the supported list.
			FieldInformation currentFi = null;
			List<FieldInformationValidationResultEntry> results = new List<FieldInformationValidationResultEntry>();
			List<string> supported;
			// foreach field information object
			foreach (FieldInformation fi in FieldInformationCollection)
			{
				currentFi = fi;
				if (currentFi == null)
					continue;

				// build supported list
				supported = this.SupportedParameters;
				// With ignoreCase, the lowercased copy of the supported list is rebuilt for every
				// field.
				if (ignoreCase)
				{
					List<string> supportedLower = new List<string>();
					foreach (string sp in supported)
						supportedLower.Add(FieldInformation.fStringToLower(sp));
					supported = supportedLower;
				}

				// build unsupported list
				List<string> unsupported = new List<string>();
				foreach (string key in currentFi.AvailableParameters(ignoreCase))
				{
					// IndexOf uses default string equality, an exact ordinal comparison against
					// the supported list.
					int idx = supported.IndexOf(ignoreCase ? FieldInformation.fStringToLower(key) : key);
					if (idx == -1)
						unsupported.Add(key);
				}

				// if there are any unsupported params
				if (unsupported.Count > 0)
					results.Add(new FieldInformationValidationResultEntry(currentFi, unsupported.ToArray(), ignoreCase));
			}

			// return results
			return results;
		}
	}

	/// <summary>
	/// Describes a single entry returned from <see cref="FieldInformationValidationResult"/>.
	/// </summary>
	public class FieldInformationValidationResultEntry
	{
		private readonly FieldInformation fieldInformation;
		private readonly bool ignoreCase;
		private readonly string[] parameters;

		/// <summary>
		/// Initializes an instance of <see cref="FieldInformationValidationResultEntry"/>.
		/// </summary>
		/// <param name="fi">FieldInformation for which entry is to be created.</param>
		/// <param name="parameters">Defective parameters of field information.</param>
		/// <param name="ignoreCase">True if validation is to be done case insensitive.</param>
		public FieldInformationValidationResultEntry(FieldInformation fi, string[] parameters, bool ignoreCase)
		{
			if(fi == null)
				throw new ArgumentNullException("Field information is null.");

			this.fieldInformation = fi;
			// A null parameters array becomes empty, so Parameters and ToString can iterate
			// without a null check.
			this.parameters = parameters;
			this.ignoreCase = ignoreCase;

			if(this.parameters == null)
				this.parameters = new string[0];
		}

		public FieldInformation FieldInformation
		{
			get { return fieldInformation; }
		}
		public string[] Parameters
		{
			get { return parameters; }
		}
		public bool IgnoreCase
		{
			get { return ignoreCase; }
		}

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			// Each parameter is followed by a space. For PatternFound "X" with parameters a and b
			// this gives "X Parameters[a b ]".
			StringBuilder builder = new StringBuilder();
			builder.Append(FieldInformation.PatternFound);
			builder.Append(" Parameters[");
			foreach (string param in Parameters)
			{
				builder.Append(param);
				builder.Append(' ');
			}

			builder.Append(']');
			return builder.ToString();
		}
	}
}
