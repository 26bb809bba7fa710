/// <summary>
/// What the attachment manager reports to the main window.
/// </summary>
internal enum NotificationKind
{
    AttachmentsUpdated,
    AttachmentFileNotFound,
    AttachmentTypeNotSupported,
    AttachmentTypeFailed
}
