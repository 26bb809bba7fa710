/// <summary>
/// Status changes the sign controller reports.
/// </summary>
internal enum StateChangeEvent
{
    TemplateLoadFailed,
    TemplateParseFailed
}
