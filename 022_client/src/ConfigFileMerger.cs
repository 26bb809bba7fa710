/*
 * Merges settings from an older copy of an XML config file into the current one and writes the
 * result back. Subclasses supply the XPath of the version node and the merge itself. UpgradeFrom
 * loads both files, reads the old version and hands both documents to MergeDocuments. It then
 * backs up the current file and saves the merged document over it. MergeNode,
 * HasStructuredChildren and IsVersionAtMost are helpers for those subclass merges.
 */
using System;
using log4net;
using System.Xml;
using quateza.Sdk.Utilities.Xml;

internal abstract class ConfigFileMerger
{
    protected abstract String GetVersionXPath();

    protected abstract void MergeDocuments(String oldVersion, System.Xml.XmlDocument oldDocument, System.Xml.XmlDocument currentDocument);

  private static readonly ILog Log = LogManager.GetLogger("SIGNificant.Offline.Client");

  private String filePath;

  protected ConfigFileMerger(String path)
  {
    SetFilePath(path);
  }

  public String GetFilePath()
  {
    return filePath;
  }

  private void SetFilePath(String path)
  {
    filePath = path;
  }

  public String ReadVersion()
  {
    XmlDocument document = SafeXmlDocument.FromFile(GetFilePath(), false);
    return ReadVersion(document);
  }

  public String ReadVersion(XmlDocument document)
  {
    // If the version XPath matches nothing, SelectSingleNode returns null and this line throws
    // NullReferenceException.
    return document.SelectSingleNode(GetVersionXPath()).InnerText;
  }

  public void UpgradeFrom(String oldFilePath)
  {
    Log.InfoFormat("About to merge: [{0}] <-- [{1}]", GetFilePath(), oldFilePath);

    XmlDocument currentDocument = SafeXmlDocument.FromFile(GetFilePath(), false);
    XmlDocument oldDocument = SafeXmlDocument.FromFile(oldFilePath, false);

    String oldVersion = oldDocument.SelectSingleNode(GetVersionXPath()).InnerText;
    Log.InfoFormat("Found oldest version: [{0}]", oldVersion);

    MergeDocuments(oldVersion, oldDocument, currentDocument);

    Log.InfoFormat("Actual document merging complete.");

    String backupPath = GetFilePath() + ".back";

    // The copy runs before the save, so the ".back" file holds the unmerged current file; an
    // existing backup is overwritten.
    System.IO.File.Copy(GetFilePath(), backupPath, true);
    Log.InfoFormat("Back up file created under: [{0}]", backupPath);
    currentDocument.Save(GetFilePath());
    Log.InfoFormat("Saved merged re-mapping XML config document to: [{0}]", GetFilePath());
  }

  protected bool HasStructuredChildren(System.Xml.XmlNode node)
  {
    if (!node.HasChildNodes)
    {
      return false;
    }
    else if (node.ChildNodes.Count == 1)
    {
      // A node holding only text, as in <a>5</a>, is treated as a leaf. A single non-text child,
      // such as one element or a comment, counts as structured.
      return !(node.ChildNodes[0] is XmlText);
    }

    return true;
  }

  protected void MergeNode(System.Xml.XmlNode target, System.Xml.XmlNode source)
  {
    // Non-element nodes such as text and comments are skipped. Each element is matched by its own
    // name among the source node's children, and leaf text is copied over, so target elements
    // absent from the source keep their values.
    if (target != null && source != null && target is XmlElement)
    {
      String name = target.Name;
      // The element of the same name under the matching source node.
      XmlNode sourceNode = source.SelectSingleNode(name);

      if (sourceNode != null)
      {
        if (HasStructuredChildren(target))
        {
          foreach (XmlNode child in target.ChildNodes)
          {
            MergeNode(child, sourceNode);
          }
        }
        else
        {
          target.InnerText = sourceNode.InnerText;
        }
      }
    }
  }

  protected bool IsVersionAtMost(String version, String maximum)
  {
    int[] versionParts = { int.Parse(version.Split('.')[0]), int.Parse(version.Split('.')[1]), int.Parse(version.Split('.')[2]), int.Parse(version.Split('.')[3]) };
    int[] maximumParts = { int.Parse(maximum.Split('.')[0]), int.Parse(maximum.Split('.')[1]), int.Parse(maximum.Split('.')[2]), int.Parse(maximum.Split('.')[3]) };

    for (int i = 0; i < versionParts.Length; i++)
    {
      if (versionParts[i] < maximumParts[i])
      {
        return true;
      }

      if (versionParts[i] > maximumParts[i])
      {
        return false;
      }
    }

    return true;
  }
}
