/*
 * Finds signature marker strings in an in-memory PDF, validates and logs them, can strip them from
 * the document, and packages what was found into a ChangeRequest. ParseSignatureData is the entry
 * point: it opens the stored bytes with the stored password, searches up to three pattern kinds in
 * one pass, then hands each kind's results to its own filter method. The filters check the
 * parameters against the name lists held in fields, and some of them remove entries from the
 * collections they are given. When any strings are removed, the saved document replaces the stored
 * bytes, so GetPdfBytes afterwards returns the modified PDF.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using log4net;
using quateza.client.Classes.Pdf.SigStringParsing;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.PdfParser;

/*
	Handling of our output format parsing.
*/
internal sealed class SigStringProcessor
{
	/*
	 * Member variables. 
	 */
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] m_pdfDocument;
	/// <summary>
	/// Both the document bytes and its password are hidden from debugger variable views.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string m_pdfPassword;
	/// <summary>
	/// Stays empty unless the three-argument constructor sets it; ParseSignatureData treats an
	/// empty value as no custom pattern and falls back to the built-in start pattern.
	/// </summary>
	private readonly string m_customStartPattern = string.Empty;

	/*
	 * Parameter names.
	 */
	private readonly List<string> m_requiredParamsOptionalDataRef = new List<string> {StringResolver.GetString(-378135284), StringResolver.GetString(-378135291)};
	/// <summary>
	/// The single required parameter for the main string; it is also the first of the two names
	/// required for optional data reference strings, and FilterParsedStrings reads its value as the
	/// id.
	/// </summary>
	private readonly List<string> m_requiredParams = new List<string> {StringResolver.GetString(-378135284)};
	/// <summary>
	/// Names accepted as optional parameters when FilterParseResultWarnings validates data strings;
	/// that call passes no required list.
	/// </summary>
	private readonly List<string> m_optionalParams = new List<string>
	{
		StringResolver.GetString(-378111860),
		StringResolver.GetString(-378115261),
		StringResolver.GetString(-378137457),
		StringResolver.GetString(-378137471),
		StringResolver.GetString(-378137539),
		StringResolver.GetString(-378137546),
		StringResolver.GetString(-378137400),
		StringResolver.GetString(-378137405),
		StringResolver.GetString(-378137387),
		StringResolver.GetString(-378137368),
		StringResolver.GetString(-378137374),
		StringResolver.GetString(-378137579),
		StringResolver.GetString(-378137191),
		StringResolver.GetString(-378137557),
		StringResolver.GetString(-378115402),
		StringResolver.GetString(-378137355),
		StringResolver.GetString(-378115554),
		StringResolver.GetString(-378115568)
	};

	/// <summary>
	/// Stores the bytes and password without checking them; the PDF is only opened when
	/// ParseSignatureData runs.
	/// </summary>
	public SigStringProcessor(byte[] in_docArray, string in_password)
	{
		SetPdfBytes(in_docArray);
		SetPassword(in_password);
	}

	/// <summary>
	/// Runs the two-argument constructor first, then stores the pattern; a null or empty pattern
	/// raises ArgumentException.
	/// </summary>
	public SigStringProcessor(byte[] in_docArray, string in_password, string in_customStartPattern) : this(in_docArray, in_password)
	{
		m_customStartPattern = in_customStartPattern;
		if (string.IsNullOrEmpty(in_customStartPattern))
		{
			throw new System.ArgumentException("Custom start pattern needs to be a valid string if not null.", "in_customStartPattern");
		}
	}

	/*
	 * Static value(s). 
	 */
	private static readonly ILog m_logger = LogManager.GetLogger(StringResolver.GetString(-378135076));

	public byte[] GetPdfBytes()
	{
		return m_pdfDocument;
	}

	public void SetPdfBytes(byte[] in_value)
	{
		m_pdfDocument = in_value;
	}

	public string GetPassword()
	{
		return m_pdfPassword;
	}

	private void SetPassword(string in_value)
	{
		m_pdfPassword = in_value;
	}

	/*
	 * Handles warnings on the given result collection.
	 * 
	 * Care: in_removeExisting removes results of already existing signature fields from the collection.
	 */
	private void FilterParseResultWarnings(ParseResultCollection<SigStringParseResult> in_results, bool in_removeExisting)
	{
		if (in_removeExisting)
		{
			// Matches are gathered in a separate collection and removed afterwards, because
			// removing from in_results inside its own foreach would break the enumeration.
			ParseResultCollection<SigStringParseResult> toRemove = new ParseResultCollection<SigStringParseResult>();
			foreach(SigStringParseResult result in in_results)
			{
				if (result.SigFieldAlreadyExists)
				{
					m_logger.Warn("Found existing signature field with value pattern: " + result.PatternFound + ", skipping this one");
					toRemove.Add(result);
				}
			}
			foreach(SigStringParseResult result in toRemove)
			{
				in_results.Remove(result);
			}
		}

		// Validation runs after the removal, so results for existing fields are neither counted
		// nor checked; with no required list, missing parameters are not reported here.
		SigStringValidationResult validation = new SigStringValidationResult(in_results, null, m_optionalParams, true);

		StringBuilder foundPatterns = new StringBuilder();
		foundPatterns.Append("FilterParseResultWarnings found ");
		foundPatterns.Append(in_results.Count);
		foundPatterns.Append(" string patters. Found patterns: ");
		if (in_results.Count > 0)
		{
			foundPatterns.Append('[');
			// A comma goes between entries only: for three results a comma follows indices 0 and 1
			// but not 2.
			for(int i = 0; i < in_results.Count; ++i)
			{
				SigStringParseResult result = in_results[i];
				foundPatterns.Append(result.PatternFound);
				if (i != in_results.Count - 1)
				{
					foundPatterns.Append(",");
				}
			}
		}
		m_logger.Info(foundPatterns.ToString());

		// Print out of unsupported parameters (normally, should not be any of them).
		foreach (SigStringValidationResultEntry unsupportedField in validation.FieldsWithUnsupported)
		{
			m_logger.Warn("Field with unsupported items: " + unsupportedField);
		}

		// Print out of duplicate params.
		foreach (SigStringValidationResultEntry duplicatedField in validation.FieldsWithDuplicateParams)
		{
			m_logger.Warn("Duplicated fields: " + duplicatedField);
			// A failure is logged and the loop goes on to the next duplicated field, so one bad
			// entry does not stop the rest.
			try
			{
				// Each key reported as duplicated is matched against the result's real keys,
				// ignoring case and surrounding whitespace, and the first match is removed.
				foreach (string duplicateKey in duplicatedField.Parameters)
				{
					string realDupKey = null;
					foreach (string realKey in duplicatedField.ParseResult.Parameters.Keys)
					{
						if (duplicateKey.Trim().ToLower() == realKey.Trim().ToLower())
						{
							realDupKey = realKey;
							break;
						}
					}
					// A key with no match is skipped; the removal happens after the inner loop has
					// ended, so the Keys collection is not changed while it is being enumerated.
					if (realDupKey != null)
					{
						duplicatedField.ParseResult.Parameters.Remove(realDupKey);
					}
				}
			}
			catch (System.Exception e)
			{
				m_logger.Error("Failed removing duplicate params!", e);
			}
		}
	}

	/*
	 * Handles unsupported parameters and errors in found strings
	 */
	private List<KeyValuePair<string, string>>[] FilterOptionalDataRefStrings(ParseResultCollection<SigStringParseResult> in_results)
	{
		// The same two names are given as both the required and the accepted list.
		SigStringValidationResult validation = new SigStringValidationResult(in_results, m_requiredParamsOptionalDataRef, m_requiredParamsOptionalDataRef, true);
		m_logger.Info("FilterParseResultWarnings found " + in_results.Count.ToString() + " 'OptionalDataRef' datastrings.");
		List<KeyValuePair<string, string>> keyValRet = new List<KeyValuePair<string, string>>();
		// errCounter is shared by unsupported and missing entries, so their keys form one
		// sequence: two unsupported and then one missing give unsupported.0, unsupported.1,
		// missingrequired.2.
		int errCounter = 0;
		// Print out of unsupported parameters.
		foreach(SigStringValidationResultEntry unsupportedField in validation.FieldsWithUnsupported)
		{
			m_logger.Warn("Field with unsupported items in OptionalDataRef strings: " + unsupportedField);
			keyValRet.Add(new KeyValuePair<string, string>("unsupported." + errCounter.ToString(), unsupportedField.ToString()));
			errCounter++;
		}

		// Print out of duplicate params which is no real problem.
		foreach(SigStringValidationResultEntry duplicatedField in validation.FieldsWithDuplicateParams)
		{
			m_logger.Warn("Duplicated fields in 'OptionalDataRef' string: " + duplicatedField);
		}

		// Print out of missing parameters + remove if found.
		foreach(SigStringValidationResultEntry missingField in validation.FieldsWithMissingRequired)
		{
			m_logger.Warn("Field with missing parameters in 'OptionalDataRef' string: " + missingField);
			keyValRet.Add(new KeyValuePair<string, string>("missingrequired." + errCounter.ToString(), missingField.ToString()));
			errCounter++;
			// Results missing a required name are dropped so the loop below can read the first
			// value of both names.
			in_results.Remove(missingField.ParseResult);
		}

		List<KeyValuePair<string, string> > retHash = new List<KeyValuePair<string, string>>();
		// Each remaining result yields a pair of the first value of the first required name and
		// the first value of the second.
		foreach (SigStringParseResult result in in_results)
		{
			retHash.Add(new KeyValuePair<string, string>(result.GetParameterValue(StringResolver.GetString(-378135284), true)[0], result.GetParameterValue(StringResolver.GetString(-378135291), true)[0]));
		}
		// Index 0 holds the value pairs and index 1 the error entries; ParseSignatureData passes
		// them to ChangeRequest in that order.
		return new List<KeyValuePair<string, string> >[] { retHash, keyValRet };
	}

	/*
	 * Handles unsupported parameters and errors in found strings
	 */
	private KeyValuePair<string, string> FilterParsedStrings(ParseResultCollection<SigStringParseResult> results)
	{
		// No results give a pair of two nulls, which ParseSignatureData passes on unchanged.
		if (results.Count == 0)
		{
			return new KeyValuePair<string, string>(null, null);
		}

		if (results.Count == 1)
		{
			m_logger.Info("Found one item, using this one.");
		}
		else if (results.Count > 0)
		{
			m_logger.Warn("Found multiple signature items, check for best or higher output format preferred!");
			SigStringParseResult firstResult = results[0];
			// Only the first result is kept, in a new local collection; the caller's collection
			// still holds all of them, so all are removed from the document when removeStringR is
			// set.
			results = new ParseResultCollection<SigStringParseResult>();
			results.Add(firstResult);
		}

		SigStringValidationResult validation = new SigStringValidationResult(results, m_requiredParams, m_requiredParams, true);

		// Print out of unsupported parameters.
		foreach (SigStringValidationResultEntry unsupportedField in validation.FieldsWithUnsupported)
		{
			m_logger.Warn("Field with unsupported items: " + unsupportedField);
		}

		// Print out of missing parameters.
		foreach (SigStringValidationResultEntry missingField in validation.FieldsWithMissingRequired)
		{
			m_logger.Warn("Field with missing parameters: " + missingField);
		}

		// Print out of duplicate params.
		foreach (SigStringValidationResultEntry duplicatedField in validation.FieldsWithDuplicateParams)
		{
			m_logger.Warn("Duplicated fields: " + duplicatedField);
		}

		// For any non-empty input the pattern text is the value; the id is the key only when no
		// required parameter is missing and its first value is non-empty, otherwise the key is
		// null.
		if (validation.FieldsWithMissingRequired.Count == 0)
		{
			string idValue = results[0].GetParameterValue(StringResolver.GetString(-378135284), true)[0];
			if (!string.IsNullOrEmpty(idValue))
			{
				return new KeyValuePair<string, string>(idValue, results[0].PatternFound);
			}
			else
			{
				m_logger.Warn("ID string found, but value is empty, only using data!");
				return new KeyValuePair<string, string>(null, results[0].PatternFound);
			}
		}
		return new KeyValuePair<string, string>(null, results[0].PatternFound);
	}

	/*
	 * Searches for signature strings in the given PDF document, removes the selected kinds of them from the document and returns the results.
	 */
	public ChangeRequest ParseSignatureData(bool parseData, bool removeData, bool parseStringR, bool removeStringR, bool removeStringP, bool in_handleParseWarnings)
	{
		// The using block disposes the document on every path, including exceptions from parsing
		// or saving.
		using (PdfDocument document = new PdfDocument(GetPdfBytes(), GetPassword()))
		{
			ParsePattern docBCustomStartPattern = new ParsePattern(StringResolver.GetString(-378115305), StringResolver.GetString(-378136313), true);
			// A custom start pattern replaces the default one and has an empty end pattern.
			if (!string.IsNullOrEmpty(m_customStartPattern))
			{
				docBCustomStartPattern = new ParsePattern(m_customStartPattern, string.Empty, true);
				m_logger.Info("Using custom start pattern for signature extraction: " + m_customStartPattern);
			}
			ParsePattern docBPattern = new ParsePattern(StringResolver.GetString(-378136268), StringResolver.GetString(-378136313), true);
			ParsePattern docPPattern = new ParsePattern(StringResolver.GetString(-378136113), StringResolver.GetString(-378136313), true);

			List<ParsePattern> patterns = new List<ParsePattern>();
			// The data and R patterns are searched only when requested, while the P pattern is
			// always added, so optional data reference strings are always parsed.
			if (parseData)
			{
				patterns.Add(docBCustomStartPattern);
			}
			if (parseStringR)
			{
				patterns.Add(docBPattern);
			}
			patterns.Add(docPPattern);
			m_logger.Info(StringResolver.GetString(-378136126));

			// All selected patterns are searched in one pass; each kind is then picked out of the
			// combined results by its start and end pattern.
			ParseResultCollection<ParseResult> rawParsedContent = document.ParseDocument(patterns, null);

			ParseResultCollection<SigStringParseResult> docBResults = rawParsedContent.FindByPattern(docBCustomStartPattern.StartPattern, docBCustomStartPattern.EndPattern).ToSigSigStringParseResultCollection(null);
			// in_handleParseWarnings decides whether results for existing signature fields are
			// dropped; the filtered collection is the one returned in the ChangeRequest and used
			// for removal.
			FilterParseResultWarnings(docBResults, in_handleParseWarnings);

			ParseResultCollection<SigStringParseResult> docRResults = rawParsedContent.FindByPattern(docBPattern.StartPattern, docBPattern.EndPattern).ToSigSigStringParseResultCollection(null);
			KeyValuePair<string, string> docRResult = FilterParsedStrings(docRResults);

			ParseResultCollection<SigStringParseResult> docPResults = rawParsedContent.FindByPattern(docPPattern.StartPattern, docBPattern.EndPattern).ToSigSigStringParseResultCollection(null);
			List<KeyValuePair<string, string>>[] docPResult = FilterOptionalDataRefStrings(docPResults);

			ParseResultCollection<SigStringParseResult> stringsToRemove = new ParseResultCollection<SigStringParseResult>();
			if (removeData)
			{
				stringsToRemove.AddRange(docBResults);
			}
			if (removeStringR)
			{
				stringsToRemove.AddRange(docRResults);
			}
			// P results missing a required name were already taken out of this collection by
			// FilterOptionalDataRefStrings, so those strings stay in the document.
			if (removeStringP)
			{
				stringsToRemove.AddRange(docPResults);
			}
			if (stringsToRemove.Count > 0)
			{
				m_logger.Info(StringResolver.GetString(-378136081));

				// Remove parsed strings from document
				document.RemoveParsedStrings(stringsToRemove, null);

				// The document is saved only when something was removed, and the saved bytes
				// replace the stored ones; otherwise the stored bytes stay as they were passed in.
				using (MemoryStream stream = document.SaveToStream())
				{
					SetPdfBytes(stream.ToArray());
				}
			}

			System.GC.Collect();

			// ChangeRequest receives the R id and pattern pair, the P value pairs, the P error
			// entries and the filtered data results.
			return new ChangeRequest(docRResult, docPResult[0], docPResult[1], docBResults);
		}
	}
}
