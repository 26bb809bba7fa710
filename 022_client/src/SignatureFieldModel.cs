using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using quateza.Sdk.Pdf;
using quateza.Sdk.Utilities.Types;
using quateza.client.Classes.PdfHandling.Types;

/// <summary>
/// Wrapper around a ParsedSignatureField, which provides easy methods for reading/writing properties, based on the properties key naming.
/// </summary>
internal sealed partial class SignatureFieldModel
{
	/// <summary>
	/// Backing field for the dirty flag. It is not stored in the PDF file, so it is an additional property of the wrapper
	/// </summary>
	private bool _isDirty;

	/// <summary>
	/// The wrapped signature field
	/// </summary>
	private readonly ParsedSignatureField _wrappingSigField;

	/// <summary>
	/// The wrapped field is not copied, so every setter writes straight through to the caller's
	/// ParsedSignatureField instance.
	/// </summary>
	public SignatureFieldModel(ParsedSignatureField wrapping)
	{
		this._wrappingSigField = wrapping;
	}

	/// <summary>
	/// Copy constructor: the field data is duplicated through the ParsedSignatureField copy
	/// constructor and the dirty flag is carried over, so edits to the clone do not reach the
	/// original.
	/// </summary>
	public SignatureFieldModel(SignatureFieldModel toBeCloned)
	{
		this._wrappingSigField = new ParsedSignatureField(toBeCloned._wrappingSigField);
		this.SetDirty(toBeCloned.GetDirty());
	}
	#region properties-getter

	/// <summary>
	/// Internal method that provides the functionality to get a property or return an empty string if not existing
	/// </summary>
	/// <param name="propertyKey">Key for the property</param>
	/// <returns>Value of the property</returns>
	private string GetProperty(string propertyKey)
	{
		// Missing keys and null values both come back as an empty string, so callers never see
		// null from the getters below.
		if (!this._wrappingSigField.HasProperty(propertyKey, true))
		{
			return string.Empty;
		}
		string property = this._wrappingSigField.GetProperty(propertyKey, true);
		return property ?? string.Empty;
	}

	public string GetValue()
	{
		return GetProperty(StringResolver.GetString(-378137191));
	}

	public string GetLabel()
	{
		return GetProperty(StringResolver.GetString(-378111860));
	}

	public void SetLabel(string label)
	{
		this._wrappingSigField.SetProperty(StringResolver.GetString(-378111860), label);
	}

	/// <summary>
	/// Provides read access to the pdfs signature fieldname
	/// </summary>
	public string GetName()
	{
		return this._wrappingSigField.Name;
	}

	/// <summary>
	/// Provides write (not suggested) access to the pdfs signature fieldname
	/// </summary>
	public void SetName(string name)
	{
		this._wrappingSigField.Name = name;
	}

	public string GetTooltip()
	{
		return GetProperty(StringResolver.GetString(-378137579));
	}

	public string GetDescription()
	{
		return GetProperty(StringResolver.GetString(-378137557));
	}

	/// <summary>
	/// Returns -1 when the tab index is absent, empty or not an integer; -1 is the "no tab index"
	/// marker that the filters and comparers test for.
	/// </summary>
	public int GetTabIndex()
	{
		string propValue = GetProperty(StringResolver.GetString(-378137539));
		if (string.IsNullOrEmpty(propValue))
		{
			return -1;
		}
		int groupNumber = -1;
		try
		{
			// int.Parse uses the current culture, while SetTabIndex writes with the invariant
			// culture.
			groupNumber = int.Parse(propValue);
		}
		catch (System.Exception)
		{ }
		return groupNumber;
	}

	public void SetTabIndex(int value)
	{
		this._wrappingSigField.SetProperty(StringResolver.GetString(-378137539), value.ToString(CultureInfo.InvariantCulture));
	}

	public KeyValuePair<string, string> GetPrimaryPair()
	{
		string related = GetProperty(StringResolver.GetString(-378137546));
		string id = GetProperty(StringResolver.GetString(-378137400));
		return makeValidPair(related, id);
	}

	public bool HasPrimaryPair()
	{
		KeyValuePair<string, string> relatedById = GetPrimaryPair();
		return hasAnyValueSet(relatedById);
	}

	public KeyValuePair<string, string> GetSecondaryPair()
	{
		string related = GetProperty(StringResolver.GetString(-378137405));
		string id = GetProperty(StringResolver.GetString(-378137387));
		return makeValidPair(related, id);
	}

	public bool HasSecondaryPair()
	{
		KeyValuePair<string, string> relatedById = GetSecondaryPair();
		return hasAnyValueSet(relatedById);
	}

	public KeyValuePair<string, string> GetTertiaryPair()
	{
		string related = GetProperty(StringResolver.GetString(-378137368));
		string order = this.GetProperty(StringResolver.GetString(-378137374));
		return makeValidPair(related, order);
	}

	public bool HasTertiaryPair()
	{
		KeyValuePair<string, string> relatedById = this.GetTertiaryPair();
		return hasAnyValueSet(relatedById);
	}

	public bool HasLabel()
	{
		return this._wrappingSigField.HasProperty(StringResolver.GetString(-378111860), true);
	}

	public bool HasValue()
	{
		return this._wrappingSigField.HasProperty(StringResolver.GetString(-378137191), true);
	}

	public bool IsSigned()
	{
		return this._wrappingSigField.Signed;
	}

	public void SetSigned(bool signed)
	{
		this._wrappingSigField.Signed = signed;
	}

	public RectangleD GetBounds()
	{
		try
		{
			// Width and height are taken as upper-right minus lower-left, so a field stored with
			// swapped corners yields a negative size. Any exception while reading the position
			// gives an empty rectangle at the origin.
			return new RectangleD(this._wrappingSigField.PositionLowerLeft.X, this._wrappingSigField.PositionLowerLeft.Y, this._wrappingSigField.PositionUpperRight.X - this._wrappingSigField.PositionLowerLeft.X, this._wrappingSigField.PositionUpperRight.Y - this._wrappingSigField.PositionLowerLeft.Y);
		}
		catch
		{
			return new RectangleD(0, 0, 0, 0);
		}
	}
	/// <summary>
	/// The lower-left corner is stored from rect.Left/rect.Top, so Top here is the smaller y value
	/// of the PDF corner, not a screen top.
	/// </summary>
	public void SetBounds(RectangleD rect)
	{
		this._wrappingSigField.PositionLowerLeft = new PointD(rect.Left, rect.Top);
		this._wrappingSigField.PositionUpperRight = new PointD(rect.Left + rect.Width, rect.Top + rect.Height);
	}

	public int GetPage()
	{
		return this._wrappingSigField.PositionPage;
	}

	public void SetPage(int page)
	{
		this._wrappingSigField.PositionPage = page;
	}

	public bool GetDirty()
	{
		return this._isDirty;
	}

	public void SetDirty(bool value)
	{
		this._isDirty = value;
	}

	/// <summary>
	/// The IsRequired flag wins; otherwise the hint property must hold exactly the "always" value,
	/// and any other non-empty value means not required.
	/// </summary>
	public bool IsFieldRequired()
	{
		// A signature field is mandatory if it is marked as required or its configured hint holds the "always" value
		if (this._wrappingSigField.IsRequired == true)
		{
			return true;
		}
		else if (this._wrappingSigField.HasProperty(StringResolver.GetString(-378137355), true) && !string.IsNullOrEmpty(this.GetProperty(StringResolver.GetString(-378137355))))
		{
			return (this.GetProperty(StringResolver.GetString(-378137355)) == StringResolver.GetString(-378117509));
		}
		return false;
	}

	/// <summary>
	/// The global force-mandatory setting overrides the field's own property. A present value other
	/// than the mandatory one counts as OPTIONAL, and a missing or empty one gives UNKNOWN.
	/// </summary>
	public SignItemKind GetRequiredMode()
	{
		if (AppConfiguration.GlobalConfig.GetSignatureSettings().GetForceMandatory().Value_AsBool)
		{
			return SignItemKind.MANDATORY;
		}
		else if (this._wrappingSigField.HasProperty(StringResolver.GetString(-378137457), true) && !string.IsNullOrEmpty(this.GetProperty(StringResolver.GetString(-378137457))))
		{
			if (this.GetProperty(StringResolver.GetString(-378137457)) == StringResolver.GetString(-378117509))
			{
				return SignItemKind.MANDATORY;
			}
			else
			{
				return SignItemKind.OPTIONAL;
			}
		}

		return SignItemKind.UNKNOWN;
	}

	public bool HasSignMethod()
	{
		return this._wrappingSigField.HasProperty(StringResolver.GetString(-378115261), true) && !string.IsNullOrEmpty(this.GetProperty(StringResolver.GetString(-378115261)));
	}

	/// <summary>
	/// A field without a sign method property defaults to Ask instead of failing.
	/// </summary>
	public SignMethod GetSignMethod()
	{
		if (this.HasSignMethod())
		{
			return SignMethodParser.ParseSignMethod(this.GetProperty(StringResolver.GetString(-378115261)));
		}
		return SignMethod.Ask;
	}

	public void SetSignMethod(SignMethod signMethod)
	{
		this._wrappingSigField.SetProperty(StringResolver.GetString(-378115261), signMethod.ToString());
	}

	public void SetContents(string contents)
	{
		this._wrappingSigField.SetProperty(StringResolver.GetString(-378137471), contents);
	}

	public string GetContents()
	{
		return GetProperty(StringResolver.GetString(-378137471));
	}

	private static KeyValuePair<string, string> makeValidPair(string key, string value)
	{
		return new KeyValuePair<string, string>(key ?? string.Empty, value ?? string.Empty);
	}

	private static bool hasAnyValueSet(KeyValuePair<string, string> pair)
	{
		return !string.IsNullOrEmpty(pair.Key) || !string.IsNullOrEmpty(pair.Value);
	}


	#endregion
	#region specialcases

	/// <summary>
	/// Changes the signing method and the required mode of the field and stores the given value.
	/// </summary>
	/// <param name="signingMethod">The signing method you want to change to</param>
	/// <param name="eagerness">The required mode of the field</param>
	/// <param name="value">The value to store</param>
	public void ApplySignSettings(SignMethod signingMethod, SignItemKind eagerness, string value)
	{
		this._wrappingSigField.SetProperty(StringResolver.GetString(-378115261), signingMethod.ToString());
		// UNKNOWN removes the property entirely, so GetRequiredMode reports UNKNOWN again instead
		// of OPTIONAL. Any other value than OPTIONAL or UNKNOWN is stored as the mandatory value.
		if (eagerness == SignItemKind.UNKNOWN)
		{
			this._wrappingSigField.RemoveProperty(StringResolver.GetString(-378137457));
		}
		else if(eagerness == SignItemKind.OPTIONAL)
		{
			this._wrappingSigField.SetProperty(StringResolver.GetString(-378137457), StringResolver.GetString(-378119213));
		}
		else
		{
			this._wrappingSigField.SetProperty(StringResolver.GetString(-378137457), StringResolver.GetString(-378117509));
		}

		this._wrappingSigField.SetProperty(StringResolver.GetString(-378137191), value);
	}

	/// <summary>
	/// Returns a copy of the wrapped parsedsignaturefield
	/// </summary>
	public ParsedSignatureField ToParsedField()
	{
		return new ParsedSignatureField(this._wrappingSigField);
	}
	#endregion
	#region static_listEvaluation
	/// <summary>
	/// Returns the count of already signed fields of a given collection
	/// </summary>
	/// <param name="sigFieldExtensions">field collection</param>
	/// <returns>number of signed fields</returns>
	public static int CountSigned(ICollection<SignatureFieldModel> sigFieldExtensions)
	{
		int countOfAlreadySigned = 0;
		if (sigFieldExtensions != null)
		{
			foreach (SignatureFieldModel sfe in sigFieldExtensions)
			{
				if (sfe != null)
				{
					if (sfe.IsSigned())
					{
						countOfAlreadySigned++;
					}
				}
			}
		}
		return countOfAlreadySigned;
	}

	/// <summary>
	/// Filters the given sigfields by label
	/// </summary>
	/// <param name="sigFieldExtensions">A SigFieldCollection</param>
	/// <param name="label">The label used for filtering</param>
	/// <returns>The fields having the given label</returns>
	public static ICollection<SignatureFieldModel> FilterByLabel(ICollection<SignatureFieldModel> sigFieldExtensions, string label)
	{
		List<SignatureFieldModel> returnList = new List<SignatureFieldModel>();
		if (sigFieldExtensions != null)
		{
			foreach (SignatureFieldModel sfe in sigFieldExtensions)
			{
				// A null label keeps every non-null field; otherwise the match is exact and
				// case-sensitive.
				if ((sfe != null) && (label == null || label.Equals(sfe.GetLabel())))
				{
					returnList.Add(sfe);
				}
			}
		}
		return returnList;
	}

	/// <summary>
	/// Removes all fields without any attached tab index
	/// </summary>
	/// <param name="sigFieldExtensions">SigFieldCollection</param>
	/// <returns>Returns a SigFieldCollection only containing entries having a tab index</returns>
	public static ICollection<SignatureFieldModel> FilterWithTabIndex(ICollection<SignatureFieldModel> sigFieldExtensions)
	{
		List<SignatureFieldModel> returnList = new List<SignatureFieldModel>();
		if (sigFieldExtensions != null)
		{
			foreach (SignatureFieldModel sfe in sigFieldExtensions)
			{
				if (sfe != null && sfe.GetTabIndex() != -1)
				{
					returnList.Add(sfe);
				}
			}
		}

		return returnList;
	}

	public static ICollection<SignatureFieldModel> FilterUnsigned(ICollection<SignatureFieldModel> sigFieldExtensions)
	{
		List<SignatureFieldModel> returnList = new List<SignatureFieldModel>();
		if (sigFieldExtensions != null)
		{
			foreach (SignatureFieldModel sfe in sigFieldExtensions)
			{
				if (sfe != null && !sfe.IsSigned())
				{
					returnList.Add(sfe);
				}
			}
		}

		return returnList;
	}

	public static ICollection<SignatureFieldModel> FilterByTabIndices(ICollection<SignatureFieldModel> sigFieldExtensions, ICollection<int> groupIds)
	{
		List<SignatureFieldModel> returnList = new List<SignatureFieldModel>();
		if (sigFieldExtensions != null)
		{
			foreach (SignatureFieldModel sfe in sigFieldExtensions)
			{
				if (sfe != null)
				{
					// A null or empty id set keeps all fields instead of none.
					if (groupIds == null || groupIds.Count == 0 || groupIds.Contains(sfe.GetTabIndex()))
					{
						returnList.Add(sfe);
					}
				}
			}
		}
		return returnList;
	}

	/// <summary>
	/// Reduces the set of fields based on the given parameters.
	/// </summary>
	/// <param name="sigFields"></param>
	/// <param name="labelFilter"></param>
	/// <param name="groupIds"></param>
	/// <param name="filterWithoutTabIndex"></param>
	/// <param name="filterAlreadySigned"></param>
	/// <returns>A collection of SigFields</returns>
	public static ICollection<SignatureFieldModel> FilterFields(ICollection<SignatureFieldModel> sigFields, string labelFilter, ICollection<int> groupIds, bool filterWithoutTabIndex, bool filterAlreadySigned)
	{
		// Filters run in sequence, each on the previous result. When no filter applies, the input
		// collection itself is returned, not a copy.
		ICollection<SignatureFieldModel> sigFieldResultSet = sigFields;

		if (filterAlreadySigned == true)
		{
			sigFieldResultSet = FilterUnsigned(sigFieldResultSet);
		}
		if (filterWithoutTabIndex == true)
		{
			sigFieldResultSet = FilterWithTabIndex(sigFieldResultSet);
		}

		if (labelFilter != null)
		{
			sigFieldResultSet = FilterByLabel(sigFieldResultSet, labelFilter);
		}
		if (groupIds != null && groupIds.Count > 0)
		{
			sigFieldResultSet = FilterByTabIndices(sigFieldResultSet, groupIds);
		}
		return sigFieldResultSet;
	}

	/// <summary>
	/// Sorts the fields by their tab index
	/// HINT: fields, where no tab index is set are left out
	/// </summary>
	/// <param name="toBeOrdered">signature fields to be reordered</param>
	/// <returns>A sorted collection of the fields having a tab index</returns>
	public static ICollection<SignatureFieldModel> SortByTabIndex(ICollection<SignatureFieldModel> toBeOrdered)
	{
		List<SignatureFieldModel> returned = new List<SignatureFieldModel>();
		if (toBeOrdered != null)
		{
			foreach (SignatureFieldModel sig in toBeOrdered)
			{
				if (sig != null)
				{
					if (sig.GetTabIndex() != -1)
					{
						returned.Add(sig);
					}
				}
			}
		}
		returned.Sort(new TabIndexComparer());
		return returned;
	}

	/// <summary>
	/// Output is grouped by ascending page number; inside a page fields go line by line, and each
	/// line is ordered horizontally. GroupByPage throws on a null collection.
	/// </summary>
	public static ICollection<SignatureFieldModel> SortByLayout(ICollection<SignatureFieldModel> orderedSigFieldsByPage, bool rtl, double specialOverlapTreatment)
	{
		SortedDictionary<int, ICollection<SignatureFieldModel>> orderedByPages = GroupByPage(orderedSigFieldsByPage);
		List<SignatureFieldModel> returnList = new List<SignatureFieldModel>();

		foreach (int page in orderedByPages.Keys)
		{
			IEnumerable<SignatureFieldModel> signatureFieldExtensions = sortedSameSigningOrder(orderedByPages[page], rtl, specialOverlapTreatment);
			returnList.AddRange(signatureFieldExtensions);
		}

		return returnList;
	}

	private static IEnumerable<SignatureFieldModel> sortedSameSigningOrder(IEnumerable<SignatureFieldModel> toBeSorted, bool rtl, double specialOverlapTreatment)
	{
		SortedDictionary<int, ICollection<SignatureFieldModel>> orderedByLines = OrderSigfieldsOfPageToLines(toBeSorted, specialOverlapTreatment);
		List<SignatureFieldModel> returnList = new List<SignatureFieldModel>();
		foreach (int index in orderedByLines.Keys)
		{
			ICollection<SignatureFieldModel> newSet = SortHorizontal(orderedByLines[index], rtl);
			returnList.AddRange(newSet);
		}

		return returnList;
	}

	/// <summary>
	/// This method orders sigfields onto lines of a page based on their position.
	/// </summary>
	/// <param name="toBeOrdered">Unordered list of sigfields of one page</param>
	/// <param name="specialOverlapTreatment"> If the position overlaps by this value (between 0.0 and 100.0) the fields are put to the same line </param>
	/// <returns> Returns a SortedDict. Key is an index, value a collection containing all fields included on this index </returns>
	private static SortedDictionary<int, ICollection<SignatureFieldModel>> OrderSigfieldsOfPageToLines(IEnumerable<SignatureFieldModel> toBeOrdered, double specialOverlapTreatment)
	{
		SortedDictionary<int, ICollection<SignatureFieldModel>> returned = new SortedDictionary<int, ICollection<SignatureFieldModel>>();

		//we do it really simple. We just assume the first element being on the edge for the order
		returned.Add(returned.Keys.Count, new List<SignatureFieldModel>());
		ICollection<SignatureFieldModel> sigFields = new List<SignatureFieldModel>(toBeOrdered);
		// The working list is sorted first, so the first remaining field starts each new line.
		sigFields = SortVertical(sigFields, true);
		while (sigFields.Count > 0)
		{
			IEnumerator<SignatureFieldModel> enu = sigFields.GetEnumerator();
			enu.MoveNext();
			// Removes the starting field and every field recursively pulled into its line from
			// sigFields, which guarantees the loop ends.
			addNextLineFromPoint(returned, enu.Current, enu.Current.GetBounds().Bottom, sigFields, specialOverlapTreatment);
			returned.Add(returned.Keys.Count, new List<SignatureFieldModel>());
		}
		return returned;
	}

	/// <summary>
	/// Recursive line builder: a remaining field joins the line when the part of its height that
	/// overlaps the band from the start field's top to upperBound is at least
	/// specialOverlapTreatment percent. Example: a band from 100 to 120 and a field from 110 to 130
	/// overlap by 10 of its 20 height, which is 50%, so it joins at a threshold of 50.
	/// </summary>
	private static void addNextLineFromPoint(SortedDictionary<int, ICollection<SignatureFieldModel>> mappedCollection, SignatureFieldModel startingPoint, double upperBound, ICollection<SignatureFieldModel> remainingCollection, double specialOverlapTreatment)
	{
		int index = mappedCollection.Keys.Count - 1;

		remainingCollection.Remove(startingPoint);

		if (!mappedCollection[index].Contains(startingPoint))
		{
			mappedCollection[index].Add(startingPoint);
		}

		double newBottom = startingPoint.GetBounds().Bottom;
		List<SignatureFieldModel> collectedBelow = new List<SignatureFieldModel>();
		foreach (SignatureFieldModel potential in remainingCollection)
		{
			double startingPointTop = startingPoint.GetBounds().Top;
			double startingPointBottom = upperBound;
			double potentialHeight = potential.GetBounds().Height;
			double potentialTop = potential.GetBounds().Top;
			double potentialBottom = potential.GetBounds().Bottom;
			double overlap = Math.Min(startingPointBottom, potentialBottom) - Math.Max(startingPointTop, potentialTop);
			if (overlap > 0)
			{
				// A field with zero height divides to NaN or infinity; NaN never passes this test.
				if ((overlap / potentialHeight * 100) >= specialOverlapTreatment)
				{
					collectedBelow.Add(potential);
					newBottom = Math.Max(newBottom, potentialBottom);
				}
			}
		}

		// Collected fields are removed before recursing so deeper calls cannot pick them up again
		// or modify the list being enumerated.
		foreach (SignatureFieldModel collected in collectedBelow)
		{
			remainingCollection.Remove(collected);
		}

		foreach (SignatureFieldModel collected in collectedBelow)
		{
			// Each collected field extends the line using the widest bottom found so far, so
			// chains of partly overlapping fields end up on one line.
			addNextLineFromPoint(mappedCollection, collected, newBottom, remainingCollection, specialOverlapTreatment);
		}
	}

	/// <summary>
	/// This method orders sigfields on a line based on their position.
	/// </summary>
	/// <param name="toBeOrdered">Unordered list of sigfields on one line</param>
	/// <param name="calculateYPosition">Whether the fields are ordered from right to left</param>
	/// <returns></returns>
	public static ICollection<SignatureFieldModel> SortHorizontal(ICollection<SignatureFieldModel> toBeOrdered, bool calculateYPosition)
	{
		List<SignatureFieldModel> returned = new List<SignatureFieldModel>();
		if (toBeOrdered != null)
		{
			foreach (SignatureFieldModel sig in toBeOrdered)
			{
				if (sig != null)
				{
					returned.Add(sig);
				}
			}
		}
		returned.Sort(new PositionComparer(calculateYPosition));
		return returned;
	}

	public static ICollection<SignatureFieldModel> SortVertical(ICollection<SignatureFieldModel> toBeOrdered, bool calculateYPosition)
	{
		List<SignatureFieldModel> returned = new List<SignatureFieldModel>();
		if (toBeOrdered != null)
		{
			foreach (SignatureFieldModel sig in toBeOrdered)
			{
				if (sig != null)
				{
					returned.Add(sig);
				}
			}
		}
		returned.Sort(new LayoutComparer(calculateYPosition));
		return returned;
	}

	public static SortedDictionary<int, ICollection<SignatureFieldModel>> GroupByPage(ICollection<SignatureFieldModel> toBeOrdered)
	{
		SortedDictionary<int, ICollection<SignatureFieldModel>> newCollection = new SortedDictionary<int, ICollection<SignatureFieldModel>>();
		foreach (SignatureFieldModel item in toBeOrdered)
		{
			if (item != null)
			{
				if (!newCollection.ContainsKey(item.GetPage()))
				{
					newCollection.Add(item.GetPage(), new List<SignatureFieldModel>());
				}
				newCollection[item.GetPage()].Add(item);
			}
		}
		return newCollection;
	}
	#endregion
	#region comparators
	/// <summary>
	/// Orders two SigFields based on tab index
	/// </summary>
	private sealed class TabIndexComparer : IComparer<SignatureFieldModel>
	{
		public int Compare(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (object.ReferenceEquals(first, second))
			{
				return 0;
			}
			// Equal tab indices compare as 0, so List.Sort, which is unstable, may swap their
			// input order.
			if (first.GetTabIndex() == second.GetTabIndex())
			{
				return 0;
			}
			//we need this to move all sigfields, having not configured a correct order, to the end of the list

			else if (first.GetTabIndex() == -1 && !(second.GetTabIndex() == -1))
			{
				return 1;
			}
			else if (first.GetTabIndex() != -1 && second.GetTabIndex() == -1)
			{
				return -1;
			}

			return ((first.GetTabIndex() > second.GetTabIndex()) ? 1 : -1);
		}
	}

	/// <summary>
	/// Orders two SigFields based on their position on a line
	/// </summary>
	private sealed class PositionComparer : IComparer<SignatureFieldModel>
	{
		private bool rtlOrder;

		public PositionComparer(bool orderByYForRtl)
		{
			this.rtlOrder = orderByYForRtl;
		}

		public int Compare(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (object.ReferenceEquals(first, second))
			{
				return 0;
			}
			if (rtlOrder)
			{
				return sortRightToLeft(first, second);
			}
			else
			{
				return sortLeftToRight(first, second);
			}
		}

		/// <summary>
		/// Ascending Left; for equal Left, the larger Bottom comes first.
		/// </summary>
		private static int sortLeftToRight(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (first.GetBounds().Left == second.GetBounds().Left && first.GetBounds().Bottom == second.GetBounds().Bottom)
			{
				return 0;
			}
			if (first.GetBounds().Left == second.GetBounds().Left)
			{
				return first.GetBounds().Bottom < second.GetBounds().Bottom ? 1 : -1;
			}
			return first.GetBounds().Left > second.GetBounds().Left ? 1 : -1;
		}

		private static int sortRightToLeft(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (first.GetBounds().Right == second.GetBounds().Right && first.GetBounds().Bottom == second.GetBounds().Bottom)
			{
				return 0;
			}
			if (first.GetBounds().Right == second.GetBounds().Right)
			{
				return first.GetBounds().Bottom < second.GetBounds().Bottom ? 1 : -1;
			}
			// Right to left: the larger Right comes first.
			return first.GetBounds().Right < second.GetBounds().Right ? 1 : -1;
		}
	}

	/// <summary>
	/// Orders two signature fields on a "circle"-simple forward direction
	/// </summary>
	private sealed class LayoutComparer : IComparer<SignatureFieldModel>
	{
		private bool ltrWay;

		public LayoutComparer(bool compareToTop)
		{
			this.ltrWay = compareToTop;
		}

		public int Compare(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (object.ReferenceEquals(first, second))
			{
				return 0;
			}
			if (ltrWay)
			{
				return sortWordsFromTopToBottom(first, second);
			}
			else
			{
				return orderWrongWaySigFields(first, second);
			}
		}

		/// <summary>
		/// Larger Bottom comes first; for equal Bottom, the larger Left comes first.
		/// </summary>
		private static int sortWordsFromTopToBottom(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (first.GetBounds().Bottom == second.GetBounds().Bottom && first.GetBounds().Left == second.GetBounds().Left)
			{
				return 0;
			}
			if (first.GetBounds().Bottom == second.GetBounds().Bottom)
			{
				return first.GetBounds().Left < second.GetBounds().Left ? 1 : -1;
			}
			return first.GetBounds().Bottom < second.GetBounds().Bottom ? 1 : -1;
		}

		private static int orderWrongWaySigFields(SignatureFieldModel first, SignatureFieldModel second)
		{
			if (first.GetBounds().Top == second.GetBounds().Top && first.GetBounds().Right == second.GetBounds().Right)
			{
				return 0;
			}
			if (first.GetBounds().Top == second.GetBounds().Top)
			{
				return first.GetBounds().Left < second.GetBounds().Left ? 1 : -1;
			}
			// The else branch of the equality check compares Top but uses Left as the tiebreak,
			// while the equality test uses Right.
			return first.GetBounds().Top > second.GetBounds().Top ? 1 : -1;
		}
	}
	#endregion

}
