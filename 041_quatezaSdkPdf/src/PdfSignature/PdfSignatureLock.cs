/*
 * Models which form fields a signature locks, and moves that model into and out of PDF objects.
 * Callers set LockAction and Fields; each name added to Fields has the matches of a fixed pattern
 * stripped, and Validate rejects an All lock that still lists fields. AddToField writes a lock
 * dictionary onto a signature field, and FromExistingField reads one back, returning null whenever
 * it cannot. HandleLockDictionary marks the matching form fields read-only and attaches a
 * signature reference that carries the lock as transform parameters. Combine folds several locks
 * into one by fixed rules for All, Include and Exclude.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using pdftron.PDF;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.PdfSignature
{
  /// <summary>
  /// Used to define the permissions for specific fields when a signature is final (locked).
  /// </summary>
  public class PdfSignatureLock
  {
    /// <summary>
    /// Defines how <see cref="Fields"/> will be interpreted.
    /// </summary>
    public enum LockActions
    {
      /// <summary>
      /// Includes all fields. No further changes will be allowed.
      /// </summary>
      All,

      /// <summary>
      /// Only the fields in <see cref="Fields"/> are locked, all other fields can still be changed.
      /// </summary>
      Include,

      /// <summary>
      /// All fields that are not in <see cref="Fields"/> are locked.
      /// </summary>
      Exclude
    }

    private LockActions lockAction;
    /// <summary>
    /// Created once in the constructor and never replaced, so the change handler attached there
    /// stays attached for the object's whole life.
    /// </summary>
    private ObservableCollection<string> fields;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public PdfSignatureLock()
    {
      this.fields = new ObservableCollection<string>();
      this.fields.CollectionChanged += Fields_CollectionChanged;
    }

    /// <summary>
    /// Specifies how <see cref="Fields"/> will be interpreted.
    /// </summary>
    public LockActions LockAction
    {
      get { return this.lockAction; }
      set { this.lockAction = value; }
    }

    /// <summary>
    /// Specifies the fields that are affected by <see cref="LockAction"/>.
    /// </summary>
    public System.Collections.Generic.IList<string> Fields
    {
      get { return this.fields; }
      // Copies the values into the existing collection instead of swapping the instance, so each
      // copied name still goes through the cleanup handler; assigning null just empties the list.
      set
      {
        this.fields?.Clear();
        if (value != null)
        {
          foreach (var v in value)
          {
            this.fields?.Add(v);
          }
        }
      }
    }

    /// <summary>
    /// Rewrites each newly added name in place with every match of the no-spaces pattern removed;
    /// for example, adding a name is followed at once by replacing that entry with its cleaned
    /// form.
    /// </summary>
    void Fields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.NewItems != null && e.NewItems.Count > 0)
      {
        // The indexer assignment below raises another change event whose NewItems holds the
        // replacement, so the handler detaches first to avoid handling its own edit recursively;
        // finally re-attaches it even if the replace throws.
        this.fields.CollectionChanged -= Fields_CollectionChanged;
        try
        {
          foreach (string field in e.NewItems.Cast<string>())
          {
            // IndexOf locates the entry by its original text, so the first entry equal to it is
            // the one replaced.
            this.fields[this.fields.IndexOf(field)] = Regex.Replace(field, PdfSignatureDefaults.NO_SPACES_REG_EX, string.Empty);
          }
        }
        finally
        {
          this.fields.CollectionChanged += Fields_CollectionChanged;
        }
      }
    }

    /// <summary>
    /// Validates this instance.
    /// </summary>
    public void Validate()
    {
      // An All lock already covers every field, so any listed name is treated as invalid input.
      if (this.LockAction == LockActions.All && this.Fields.Any())
      {
        throw new System.ArgumentException(SdkTranslations.Instance.GetTranslation("LockactionVisibilityNeedsFieldsExceptionMessage"));
      }
    }

    /// <summary>
    /// Replaces any lock entry already on the signature field object with a fresh indirect
    /// dictionary.
    /// </summary>
    internal void AddToField(pdftron.SDF.Obj field, PDFDoc doc)
    {
      field.Erase(PdfSignature_Constants.Key_PdfSignature_Contents_Lock);
      var lockDict = doc.CreateIndirectDict();
      field.Put(PdfSignature_Constants.Key_PdfSignature_Contents_Lock, lockDict);
      // Stores the enum member's name, such as Include, which is the text FromExistingField later
      // parses back.
      lockDict.PutName(PdfSignature_Constants.Key_PdfSignature_Contents_Lock_Action, Enum.GetName(typeof(LockActions), this.LockAction));
      lockDict.PutName(PdfSignature_Constants.Key_PdfSignature_SigRef_TransfromMethod, PdfSignature_Constants.Key_PdfSignature_Contents_Lock_FieldMDP);

      // The fields array is written only when names exist, so an All lock or an empty list leaves
      // the key absent.
      if (this.Fields.Any())
      {
        var fieldsArray = lockDict.PutArray(PdfSignature_Constants.Key_PdfSignature_Contents_Lock_Fields);
        for (var counter = 0; counter < this.Fields.Count; counter++)
        {
          var field2 = this.Fields[counter];

          fieldsArray.InsertString(counter, field2);
        }
      }
    }

    /// <summary>
    /// Returns null when the field is null, has no lock dictionary, has an action that does not
    /// parse as a LockActions name, or when any PDF call throws (that case is logged).
    /// </summary>
    internal static PdfSignatureLock FromExistingField(pdftron.SDF.Obj field)
    {
      try
      {
        var lockDict = field?.FindObj(PdfSignature_Constants.Key_PdfSignature_Contents_Lock);
        if (lockDict == null)
        {
          return null;
        }

        pdftron.SDF.Obj fields;
        var action = lockDict.FindObj(PdfSignature_Constants.Key_PdfSignature_Contents_Lock_Action)?.GetName();
        LockActions lockAction;
        if (!Enum.TryParse(action, out lockAction))
        {
          return null;
        }

        var result = new PdfSignatureLock
        {
          LockAction = lockAction
        };

        // For All, no field names are read even if the dictionary holds some.
        if (lockAction != LockActions.All)
        {
          fields = lockDict.FindObj(PdfSignature_Constants.Key_PdfSignature_Contents_Lock_Fields);
          if (fields.IsArray())
          {
            for (var counter = 0; counter < fields.Size(); counter++)
            {
              var fieldName = fields.GetAt(counter)?.GetAsPDFText();
              // Goes through Fields.Add, so names read from the file get the same pattern cleanup
              // as names set in code.
              result.Fields.Add(fieldName);
            }
          }
        }

        return result;
      }
      catch (System.Exception ex)
      {
        SdkLogging.Log(SdkTranslations.TranslateLogMessage(SdkTranslations.PresetKeys.SignatureLockLoadExistingError), ex);
        return null;
      }
    }

    /// <summary>
    /// Does nothing for a null lock; otherwise it builds the transform-parameters dictionary,
    /// applies read-only flags to the document's form fields, and writes a one-entry reference
    /// array onto fieldLock.
    /// </summary>
    internal static void HandleLockDictionary(PdfSignatureLock signatureLock, PDFDoc doc, Obj fieldLock)
    {
      if (signatureLock != null)
      {
        var sigFieldDict = doc.CreateIndirectDict();
        sigFieldDict.PutName(PdfSignature_Constants.Key_PdfSignature_Contents_Lock_Action, Enum.GetName(typeof(LockActions), signatureLock.LockAction));
        // Writes the fixed number 3 under the permission key.
        sigFieldDict.PutNumber(PdfSignature_Constants.Key_PdfSignature_SigRefParams_PermissionGranted, 3);
        sigFieldDict.PutName(PdfSignature_Constants.Key_PdfSignature_SigRef_TransfromMethod, PdfSignature_Constants.Key_PdfSignature_TransformParams);
        sigFieldDict.PutName(PdfSignature_Constants.Key_PdfSignature_SigRef_TransfromParams_Algorithm, PdfSignature_Constants.Key_PdfSignature_ContentValue_SHA256);

        if (signatureLock.Fields.Any())
        {
          var fieldsList = sigFieldDict.PutArray(PdfSignature_Constants.Key_PdfSignature_Contents_Lock_Fields);
          for (var counter = 0; counter < signatureLock.Fields.Count; counter++)
          {
            var field = signatureLock.Fields[counter];

            fieldsList.InsertString(counter, field);
          }
        }

        // Only Include locks the listed names; for Exclude and All, every field whose name is not
        // listed is locked, and since a valid All lock lists nothing, that means every field.
        var includes = signatureLock.LockAction == LockActions.Include;
        var fieldIterator = doc.GetFieldIterator();
        while (fieldIterator.HasNext())
        {
          var field = fieldIterator.Current();

          if (field.IsValid())
          {
            var fieldName = field.GetName();
            if (includes && signatureLock.Fields.Contains(fieldName)
                || !includes && !signatureLock.Fields.Contains(fieldName))
            {
              field.SetFlag(Field.Flag.e_read_only, true);
            }
          }

          fieldIterator.Next();
        }

        // Replaces the reference array with one holding a single dictionary that points at the
        // document root and at the parameters dictionary built above.
        var refDict = fieldLock.PutArray(PdfSignature_Constants.Key_PdfSignature_Sigref).InsertDict(0);
        refDict.Put(PdfSignature_Constants.Key_PdfSignature_SigRefParams_TransformParams, doc.GetRoot());
        refDict.PutName(PdfSignature_Constants.Key_PdfSignature_SigRefParams_Type, PdfSignature_Constants.Key_PdfSignature_ContentValue_SigRef);
        refDict.PutName(PdfSignature_Constants.Key_PdfSignature_SigRef_TransfromMethod, PdfSignature_Constants.Key_PdfSignature_ContentValue_FieldMDP);
        refDict.Put(PdfSignature_Constants.Key_PdfSignature_TransformParams, sigFieldDict);
      }
    }

    /// <summary>
    /// Combines multiple <see cref="PdfSignatureLock"/> instances into one.
    /// This also handles the restrictions of multiple signatures in a PDF, e.g. conflicts between fields.
    /// </summary>
    /// <param name="signatureLocks">The <see cref="PdfSignatureLock"/> instances to combine.</param>
    /// <returns>A single <see cref="PdfSignatureLock"/> instance.</returns>
    public static PdfSignatureLock Combine(System.Collections.Generic.List<PdfSignatureLock> signatureLocks)
    {
      // Nulls are dropped first, so a list holding only nulls returns null just as an empty or
      // null list does.
      signatureLocks = signatureLocks?.Where(a => a != null).ToList();
      if (signatureLocks == null || !signatureLocks.Any())
      {
        return null;
      }

      // Any single All lock wins outright, whatever the other locks say.
      if (signatureLocks.Any(a => a.LockAction == LockActions.All))
      {
        return new PdfSignatureLock { LockAction = LockActions.All };
      }

      // Fields locked by any Include lock are unioned without duplicates.
      var includedFields = signatureLocks.Where(a => a.LockAction == LockActions.Include).SelectMany(a => a.Fields).Distinct().ToList();
      if (signatureLocks.Any(a => a.LockAction == LockActions.Exclude))
      {
        // A field stays unlocked only if every Exclude lock leaves it unlocked, so the Exclude
        // lists are intersected.
        List<string> excludedFields = signatureLocks.Where(a => a.LockAction == LockActions.Exclude).Select(a => a.Fields).Aggregate<IEnumerable<string>>((a, b) => a.Intersect(b)).ToList();
        // A field that some Include lock locks cannot stay unlocked; for example, Exclude {a,b},
        // Exclude {b,c} and Include {b} intersect to {b}, which is then removed.
        excludedFields.RemoveAll(s => includedFields.Contains(s));

        if (excludedFields.Any())
        {
          return new PdfSignatureLock { LockAction = LockActions.Exclude, Fields = excludedFields };
        }
        else
        {
          // With no field left unlocked, the result locks everything.
          return new PdfSignatureLock { LockAction = LockActions.All };
        }
      }
      else
      {
        // Reached only when every lock is Include, so the result locks the union of their fields.
        return new PdfSignatureLock { LockAction = LockActions.Include, Fields = includedFields };
      }
    }
  }
}
