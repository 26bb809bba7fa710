using System.Collections.Generic;
using quateza.Sdk.Pdf.PdfParser;

/// <summary>
/// What the sig strings of a document ask for: a file command (an id with the pattern found, or
/// the pattern alone), the optional data references (attachments), the entries of strings that
/// failed validation, and the signature field strings.
/// </summary>
internal sealed class ChangeRequest
{
    private readonly KeyValuePair<string, string> command;
    private readonly List<KeyValuePair<string, string>> attachmentEntries;
    private readonly List<KeyValuePair<string, string>> updateInfo;
    private readonly ParseResultCollection<SigStringParseResult> sigStrings;

    public ChangeRequest(KeyValuePair<string, string> command, List<KeyValuePair<string, string>> attachmentEntries, List<KeyValuePair<string, string>> updateInfo, ParseResultCollection<SigStringParseResult> sigStrings)
    {
        this.command = command;
        this.attachmentEntries = attachmentEntries;
        this.updateInfo = updateInfo;
        this.sigStrings = sigStrings;
    }

    public KeyValuePair<string, string> GetCommand() => command;

    /// <summary>
    /// A command with an id renames the output to that id.
    /// </summary>
    public bool IsRename() => command.Key != null;

    /// <summary>
    /// A command found without a valid id is shown as a message.
    /// </summary>
    public bool IsNotification() => command.Key == null && command.Value != null;

    /// <summary>
    /// The parser writes the document bytes itself when it removes strings, so a request never
    /// asks for more.
    /// </summary>
    public bool RequiresDataUpdate() => false;

    public ParseResultCollection<SigStringParseResult> GetSigStrings() => sigStrings;

    public bool HasAttachments() => attachmentEntries != null && attachmentEntries.Count > 0;

    public List<KeyValuePair<string, string>> GetAttachmentEntries() => attachmentEntries;

    public bool HasUpdate() => updateInfo != null && updateInfo.Count > 0;

    public List<KeyValuePair<string, string>> GetUpdateInfo() => updateInfo;
}
