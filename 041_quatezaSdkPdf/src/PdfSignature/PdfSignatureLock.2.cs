/*
 * Describes which form fields a signature locks and carries that choice into PDF objects. Field
 * names are held in an ObservableCollection whose change handler strips runs of underscores from
 * every added name, whether it comes through Fields, its setter or ParseLock. WriteLockDictionary
 * stores the lock as an Annots dictionary, which ParseLock reads back. ApplyLockToDocument builds
 * a TransformParams dictionary, marks the affected fields read-only and attaches the dictionary to
 * the signature value through a SigRef reference. Validate rejects All combined with field names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using pdftron.PDF;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Defines what kind of fields should be locked disallowing further signing of these fields.
  /// </summary>
  public class PdfSignatureLock
  {
    /// <summary>
    /// Lock actions
    /// </summary>
    public enum LockActions
    {
      /// <summary>
      /// Lock all form fields
      /// </summary>
      All,

      /// <summary>
      /// Lock all form fields included in MdpFieldNames
      /// </summary>
      Include,

      /// <summary>
      /// Lock all form fields excluded in MdpFieldNames, and allow signing of form fields that are named in MdpFieldNames
      /// </summary>
      Exclude
    }

    /// <summary>
    /// Defaults to All, the first enum member, until set.
    /// </summary>
    private LockActions _lockAction;

    /// <summary>
    /// List of field names which should be locked or not locked depending on <see cref="LockAction"/>.
    /// </summary>
    private ObservableCollection<string> _fields;

    /// <summary>
    /// Initializes a new instance of <see cref="PdfSignatureLock"/>
    /// </summary>
    public PdfSignatureLock()
    {
      _fields = new ObservableCollection<string>();
      // Subscribed once here; FieldsChanged detaches and reattaches itself while it rewrites
      // entries.
      _fields.CollectionChanged += FieldsChanged;
    }

    /// <summary>
    /// Defines which form fields to lock.
    /// </summary>
    public LockActions LockAction
    {
      get { return _lockAction; }
      set { _lockAction = value; }
    }

    /// <summary>
    /// The setter copies the given names into the existing collection instead of replacing it, so
    /// the handler stays attached and sees each name; null just clears the list.
    /// </summary>
    public IList<string> Fields
    {
      get { return _fields; }
      set
      {
        _fields?.Clear();

        if (value != null)
        {
          foreach (string field in value)
          {
            _fields?.Add(field);
          }
        }
      }
    }

    private void FieldsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.NewItems != null && e.NewItems.Count > 0)
      {
        // Writing an entry back raises CollectionChanged again, so the handler is detached during
        // the rewrite and restored in finally, even if an exception is thrown.
        _fields.CollectionChanged -= FieldsChanged;

        try
        {
          foreach (string newItem in e.NewItems.Cast<string>())
          {
            // Runs of two or more underscores are removed and single ones kept: "a__b_c" becomes
            // "ab_c". IndexOf picks the first entry equal to the added text.
            _fields[_fields.IndexOf(newItem)] = Regex.Replace(newItem, @"_{2,}", string.Empty);
          }
        }
        finally
        {
          _fields.CollectionChanged += FieldsChanged;
        }
      }
    }

    public void Validate()
    {
      // All already covers every field, so a non-empty Fields list is refused.
      if (LockAction == LockActions.All && Fields.Any())
      {
        throw new ArgumentException("MdpLockAction is set to MdpLockAction.All, but MdpFieldNames is filled with field names");
      }
    }

    internal void WriteLockDictionary(Obj transformParamsObj, PDFDoc doc)
    {
      // Any earlier Annots entry is dropped and replaced by a fresh indirect dictionary.
      transformParamsObj.Erase("Annots");
      var transformParamsDictObj = doc.CreateIndirectDict();
      transformParamsObj.Put("Annots", transformParamsDictObj);

      // P holds the enum name "All", "Include" or "Exclude", which ParseLock turns back into
      // LockActions.
      transformParamsDictObj.PutName("P", Enum.GetName(typeof(LockActions), LockAction));
      transformParamsDictObj.PutName("Type", "SigFieldLock");
      // Names are inserted at their own index, which keeps the list order; no Fields key is
      // written when the list is empty.
      if (Fields.Any())
      {
        var transformFieldsArray = transformParamsDictObj.PutArray("Fields");
        for (int fieldCnt = 0; fieldCnt < Fields.Count; fieldCnt++)
        {
          var fieldName = Fields[fieldCnt];
          transformFieldsArray.InsertString(fieldCnt, fieldName);
        }
      }
    }

    internal static PdfSignatureLock ParseLock(Obj annots)
    {
      var transformParamsDict = annots?.FindObj("Annots");
      // Returns null when there is no Annots entry, or when P is missing or names no LockActions
      // member.
      if (transformParamsDict == null) return null;

      PdfSignatureLock.LockActions lockAction;
      bool lockActionParsed = Enum.TryParse(
        transformParamsDict.FindObj("P")?.GetName(),
        out lockAction);
      if (!lockActionParsed) return null;

      var mdpLock = new PdfSignatureLock
      {
        LockAction = lockAction
      };

      // Field names are read only for Include and Exclude; for All the list stays empty, as
      // Validate requires.
      if (lockAction == PdfSignatureLock.LockActions.Include
          || lockAction == PdfSignatureLock.LockActions.Exclude)
      {
        var fieldsArray = transformParamsDict.FindObj("Fields");
        if (fieldsArray != null && fieldsArray.IsArray())
        {
          for (int fieldCnt = 0; fieldCnt < fieldsArray.Size(); fieldCnt++)
          {
            var fieldName = fieldsArray.GetAt(fieldCnt)?.GetAsPDFText();
            // Adding goes through FieldsChanged, so names read from the document are normalized
            // the same way as names set in code.
            mdpLock.Fields.Add(fieldName);
          }
        }
      }

      return mdpLock;
    }

    internal static void ApplyLockToDocument(
      PdfSignatureLock signatureLock,
      PDFDoc doc,
      Obj sigFieldValue)
    {
      // A null lock leaves both the document and the signature value untouched.
      if (signatureLock != null)
      {
        var transformParamsDict = doc.CreateIndirectDict();

        transformParamsDict.PutName(
          "P",
          Enum.GetName(
            typeof(LockActions),
            signatureLock.LockAction));
        // V is written as 3, and Action repeats the value of P.
        transformParamsDict.PutNumber(
          "V",
          3);
        transformParamsDict.PutName(
          "Type",
          "TransformParams");
        transformParamsDict.PutName(
          "Action",
          Enum.GetName(
            typeof(LockActions),
            signatureLock.LockAction));

        if (signatureLock.Fields.Any())
        {
          var transformFieldsArray = transformParamsDict.PutArray("Fields");
          for (int fieldCnt = 0; fieldCnt < signatureLock.Fields.Count; fieldCnt++)
          {
            var fieldName = signatureLock.Fields[fieldCnt];
            transformFieldsArray.InsertString(fieldCnt, fieldName);
          }
        }

        // Include locks the listed fields; every other action locks the unlisted ones. With All
        // and an empty list, as Validate requires, every field becomes read-only; with Exclude and
        // ["a"], every field except "a" does.
        var includedFieldsSet = signatureLock.LockAction == LockActions.Include;
        var fieldsIterator = doc.GetFieldIterator();
        while (fieldsIterator.HasNext())
        {
          var field = fieldsIterator.Current();
          var fieldName = field.GetName();

          if ((includedFieldsSet && signatureLock.Fields.Contains(fieldName))
              || (!includedFieldsSet && !signatureLock.Fields.Contains(fieldName)))
          {
            field.SetFlag(
              pdftron.PDF.Field.Flag.e_read_only,
              true);
          }

          // Advances the iterator; without this call the loop would never end.
          fieldsIterator.Next();
        }


        // The Reference array gets a single SigRef dictionary that points at the catalog, names
        // SHA256 as digest method and carries the TransformParams built above.
        var referenceArray = sigFieldValue.PutArray("Reference");

        var referenceDictionary = referenceArray.InsertDict(0);
        referenceDictionary.Put(
          "Data",
          doc.GetRoot());
        referenceDictionary.PutName(
          "DigestMethod",
          "SHA256");
        referenceDictionary.PutName(
          "DigestLocation",
          "/Perms");
        referenceDictionary.PutName(
          "Type",
          "SigRef");
        referenceDictionary.Put(
          "TransformParams",
          transformParamsDict);
      }
    }
  }
}
