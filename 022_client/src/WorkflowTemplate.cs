using System.Collections.Generic;

/// <summary>
/// Step-through workflow of a document template: the template's document ids and the fields
/// already processed. Nothing in the template data of this build starts a workflow, so it stays
/// inactive and lists no ids.
/// </summary>
internal sealed class WorkflowTemplate
{
    private readonly List<int> documentTemplateIds = new List<int>();
    private readonly List<string> processedFields = new List<string>();
    private bool active = false;

    public List<int> GetDocumentTemplateIds() => documentTemplateIds;

    public bool IsWorkflowActive() => active;

    public void MarkFieldProcessed(string fieldName) => processedFields.Add(fieldName);

    public bool IsWorkflowCompleted() => !active;

    public void AbortWorkflow()
    {
        active = false;
        processedFields.Clear();
    }
}
