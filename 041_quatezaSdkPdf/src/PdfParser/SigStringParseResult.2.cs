using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using quateza.Sdk.Pdf.PdfParser.Internal;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
  /// <summary>
  ///   Result of the parse process
  /// </summary>        
  public class SigStringParseResult: ParseResult
  {
    private Dictionary<string, List<string>> _parameters;

    /// <summary>
    /// Create a new instance of this
    /// </summary>
    /// <param name="page">Page where the string was found</param>
    /// <param name="bbox">Bounding box coordinates of the string</param>
    /// <param name="patternFound">The pattern found on the page</param>
    /// <param name="value">Value found</param>
    /// <param name="sigFieldAlreadyExists">Signature field already exists for this VOD - i. e. captured by a widget</param>
    public SigStringParseResult( int page, RectangleD bbox, string patternFound, string value, bool sigFieldAlreadyExists = false )
      : base( page, bbox, patternFound, value, sigFieldAlreadyExists )
    {
      Parameters = new Dictionary<string, List<string>> ();
    }

    /// <summary>
    /// Signature parameters parsed from the string
    /// </summary>
    public  Dictionary< string, List< string >> Parameters
    {
      get { return _parameters; }
      set { _parameters = value; }
    }

    /// <summary>
    ///   Sets or uses an existing parameter value and adds the argument one to the parameter's
    ///   list
    /// </summary>
    /// <param name="key">key and parameter name</param>
    /// <param name="value">parameter to be set</param>
    /// <param name="flipRtlSequences">flip RTL sequences and hebrew chars</param>
    public void AddParameter( string key, string value, bool flipRtlSequences )
    {
      // Flipping happens before storing, so the stored values are already flipped.
      if (flipRtlSequences)
      {
        value = StringUtils.FlipRtlCharacterSequences(value);
      }

      // A repeated key appends, so every value is kept in the order it appeared.
      if ( !Parameters.ContainsKey( key ) )
      {
        var list = new List< string> ();
        list.Add ( value );
        Parameters.Add ( key, list );
      }
      else
      {
        Parameters [ key ].Add( value );
      }
    }

    /// <summary>
    ///   Get parameter value
    /// </summary>
    /// <param name="paramName">Parameter name</param>
    /// <param name="ignoreCase">Ignore case difference</param>
    /// <returns></returns>
    public List<string> GetParameterValue( string paramName, bool ignoreCase )
    {
      // A case-sensitive miss returns null, while a case-insensitive miss returns an empty list.
      if ( !ignoreCase )
      {
        if ( Parameters.ContainsKey( paramName ) )
          return Parameters[ paramName ];
        return null;
      }

      // Keys that differ only in case or surrounding whitespace, such as "Name" and " name", have
      // their values merged.
      var result = new List<string> ();
      foreach ( var p in Parameters )
      {
        if ( NormalizeKey(p.Key) == NormalizeKey(paramName) )
        {
          // Concatenate the values
          result.AddRange( p.Value );
        }
      }
      return result;
    }

    /// <summary>
    ///   Returns true if at least one parameter is holding the value
    /// </summary>
    /// <param name="paramName">parameter name</param>
    /// <param name="ignoreCase">Ignore case difference</param>
    /// <returns></returns>
    public bool HasParameter ( string paramName, bool ignoreCase )
    {
      var val = GetParameterValue ( paramName, ignoreCase );
      // Covers both kinds of miss: null from an exact lookup and an empty list from a
      // case-insensitive one.
      return ( val != null ) && ( val.Count > 0 );
    }

    /// <summary>
    ///   Retrieve all parameters in the string
    /// </summary>
    /// <param name="ignoreCase">Ignore case sensitivity</param>
    /// <returns></returns>
    public string[] AvailableParameters ( bool ignoreCase )
    {
      var result = new List<string>();
      foreach ( var p in Parameters )
      {
        // With ignoreCase, keys that normalize alike are listed once, in normalized form.
        if ( ignoreCase )
        {
          var n = NormalizeKey ( p.Key );
          if ( !result.Contains ( n ) )
            result.Add ( n );
        }
        else
        {
          result.Add ( p.Key );
        }
      }
      return result.ToArray ();
    }

    /// <summary>
    /// Trims and lowercases the key, so "  Reason " and "reason" compare equal.
    /// </summary>
    internal static string NormalizeKey ( string name )
    {
      return name.Trim ().ToLower ();
    }

    /// <summary>
    ///   parse parameters into Parameters list
    /// </summary>
    /// <param name="warningsCollection">Collection where warnings should be handed over to.</param>
    public void ParseParameters (List<Exception> warningsCollection = null )
    {
      // Matches "name=value" runs where the value ends before the next ';'. For example, "a=1;
      // b=2" yields "a=1" and " b=2". A value that contains ';' is cut off at that character.
      var rx = new Regex ( @"\s*\w+\s*=[^\;]+" );

      foreach ( Match m in rx.Matches ( Value ) )
      {
        var pair = m.Value;
        // A value containing '=' splits into more than two sections and goes to the warnings
        // instead of being added. For example, "x=a=b" gives 3 sections and is reported as having
        // 2.
        var sections = pair.Split( '=' );
        if (sections.Length == 2)
        {
          // Only the name is trimmed, so the value keeps its surrounding whitespace.
          sections[0] = sections[0].Trim(); // name
          AddParameter(sections[0], sections[1], FieldParser.FlipSigStringRtlOrder);
        }
        else
        {
          warningsCollection?.Add( new ApplicationException ( string.Format ( "The parameter {0} is invalid. Parameter has {1}, instead of 2 sections (name and value), seperated by an = character.", pair, (sections.Length - 1) ) ));
        }
      }
    }
  }
}
