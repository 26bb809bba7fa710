namespace TeldaBex.SSP.Process {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://com.quateza.server.workstepController.Process/", ConfigurationName="SSP.Process.ProcessWorkstepControllerSoap")]
    public interface ProcessWorkstepControllerSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocument_v1Response UploadDocument_v1(UploadDocument_v1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocument_v1Response> UploadDocument_v1Async(UploadDocument_v1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocumentChunk_v1Response UploadDocumentChunk_v1(UploadDocumentChunk_v1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocumentChunk_v1Response> UploadDocumentChunk_v1Async(UploadDocumentChunk_v1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentInformation_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFlattenedDocumentInformation_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentInformation_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFlattenedDocumentInformation_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentContent_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFlattenedDocumentContent_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentContent_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFlattenedDocumentContent_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateAdhocWorkstep_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CreateAdhocWorkstep_v2(string documentId, string createAdhocWorkstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateAdhocWorkstep_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CreateAdhocWorkstep_v2Async(string documentId, string createAdhocWorkstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContent_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetDocumentContent_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContent_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetDocumentContent_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContentInformation_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetDocumentContentInformation_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContentInformation_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetDocumentContentInformation_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithId_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileWithId_v2(string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithId_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileWithId_v2Async(string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartDocumentUpload_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string StartDocumentUpload_v2(string fileName, int timeToLive, long documentSize, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartDocumentUpload_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> StartDocumentUpload_v2Async(string fileName, int timeToLive, long documentSize, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocumentChunk_v3Response UploadDocumentChunk_v3(UploadDocumentChunk_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocumentChunk_v3Response> UploadDocumentChunk_v3Async(UploadDocumentChunk_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocument_v2Response UploadDocument_v2(UploadDocument_v2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocument_v2Response> UploadDocument_v2Async(UploadDocument_v2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithIdChunk_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileWithIdChunk_v2(string fileId, long startIdx, long length, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithIdChunk_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileWithIdChunk_v2Async(string fileId, long startIdx, long length, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileInformation_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileInformation_v2(string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileInformation_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileInformation_v2Async(string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetWorkstepInformation_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetWorkstepInformation_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetWorkstepInformation_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetWorkstepInformation_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetWorkstepDocumentImages_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetWorkstepDocumentImages_v2(string workstepId, string pdf2ImageConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetWorkstepDocumentImages_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetWorkstepDocumentImages_v2Async(string workstepId, string pdf2ImageConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetWorkstepDocumentImageSection_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetWorkstepDocumentImageSection_v2(string workstepId, string pdf2ImageConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetWorkstepDocumentImageSection_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetWorkstepDocumentImageSection_v2Async(string workstepId, string pdf2ImageConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SignWorkstepDocument_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SignWorkstepDocument_v2(string workstepId, string signatureConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SignWorkstepDocument_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SignWorkstepDocument_v2Async(string workstepId, string signatureConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddAttachmentToWorkstepDocument_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddAttachmentToWorkstepDocument_v2Response AddAttachmentToWorkstepDocument_v2(AddAttachmentToWorkstepDocument_v2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddAttachmentToWorkstepDocument_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v2Response> AddAttachmentToWorkstepDocument_v2Async(AddAttachmentToWorkstepDocument_v2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddAttachmentToWorkstepDocument_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddAttachmentToWorkstepDocument_v3Response AddAttachmentToWorkstepDocument_v3(AddAttachmentToWorkstepDocument_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddAttachmentToWorkstepDocument_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v3Response> AddAttachmentToWorkstepDocument_v3Async(AddAttachmentToWorkstepDocument_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddAttachmentToWorkstepDocument_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddAttachmentToWorkstepDocument_v4Response AddAttachmentToWorkstepDocument_v4(AddAttachmentToWorkstepDocument_v4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddAttachmentToWorkstepDocument_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v4Response> AddAttachmentToWorkstepDocument_v4Async(AddAttachmentToWorkstepDocument_v4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendDocumentToWorkstepDocument_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AppendDocumentToWorkstepDocument_v2Response AppendDocumentToWorkstepDocument_v2(AppendDocumentToWorkstepDocument_v2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendDocumentToWorkstepDocument_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<AppendDocumentToWorkstepDocument_v2Response> AppendDocumentToWorkstepDocument_v2Async(AppendDocumentToWorkstepDocument_v2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendDocumentToWorkstepDocument_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AppendDocumentToWorkstepDocument_v3Response AppendDocumentToWorkstepDocument_v3(AppendDocumentToWorkstepDocument_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendDocumentToWorkstepDocument_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<AppendDocumentToWorkstepDocument_v3Response> AppendDocumentToWorkstepDocument_v3Async(AppendDocumentToWorkstepDocument_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/PrepareSignWorkstepDocument_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PrepareSignWorkstepDocument_v2(string workstepId, string signatureConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/PrepareSignWorkstepDocument_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> PrepareSignWorkstepDocument_v2Async(string workstepId, string signatureConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinalizeSignWorkstepDocument_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string FinalizeSignWorkstepDocument_v2(string workstepId, string signatureConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinalizeSignWorkstepDocument_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> FinalizeSignWorkstepDocument_v2Async(string workstepId, string signatureConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddFreeHandAnnotations_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AddFreeHandAnnotations_v2(string workstepId, string annotationConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddFreeHandAnnotations_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AddFreeHandAnnotations_v2Async(string workstepId, string annotationConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddPictureAnnotation_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddPictureAnnotation_v1Response AddPictureAnnotation_v1(AddPictureAnnotation_v1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddPictureAnnotation_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<AddPictureAnnotation_v1Response> AddPictureAnnotation_v1Async(AddPictureAnnotation_v1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddTypewriterAnnotations_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AddTypewriterAnnotations_v2(string workstepId, string annotationConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddTypewriterAnnotations_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AddTypewriterAnnotations_v2Async(string workstepId, string annotationConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FillFormsGroup_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string FillFormsGroup_v2(string workstepId, string formsConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FillFormsGroup_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> FillFormsGroup_v2Async(string workstepId, string formsConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ConfirmReading_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ConfirmReading_v2(string workstepId, string confirmReadingId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ConfirmReading_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ConfirmReading_v2Async(string workstepId, string confirmReadingId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RetrieveDocumentHashForDocumentBinding_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string RetrieveDocumentHashForDocumentBinding_v2(string workstepId, string hashConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RetrieveDocumentHashForDocumentBinding_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> RetrieveDocumentHashForDocumentBinding_v2Async(string workstepId, string hashConfig, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UndoLastAction_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UndoLastAction_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UndoLastAction_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> UndoLastAction_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinishWorkstep_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string FinishWorkstep_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinishWorkstep_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> FinishWorkstep_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinishWorkstep_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string FinishWorkstep_v3(string workstepId, string finishConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinishWorkstep_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> FinishWorkstep_v3Async(string workstepId, string finishConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RejectWorkstep_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string RejectWorkstep_v2(string workstepId, string rejectMessage, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RejectWorkstep_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> RejectWorkstep_v2Async(string workstepId, string rejectMessage, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RejectWorkstep_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string RejectWorkstep_v3(string workstepId, string rejectConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RejectWorkstep_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> RejectWorkstep_v3Async(string workstepId, string rejectConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContent_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetDocumentContent_v3(string workstepId, int docRefNumber, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContent_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetDocumentContent_v3Async(string workstepId, int docRefNumber, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContentInformation_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetDocumentContentInformation_v3(string workstepId, int docRefNumber, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetDocumentContentInformation_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetDocumentContentInformation_v3Async(string workstepId, int docRefNumber, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentContent_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFlattenedDocumentContent_v3(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentContent_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFlattenedDocumentContent_v3Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentInformation_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFlattenedDocumentInformation_v3(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedDocumentInformation_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFlattenedDocumentInformation_v3Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RetrieveWorkstepModifications_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string RetrieveWorkstepModifications_v2(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RetrieveWorkstepModifications_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> RetrieveWorkstepModifications_v2Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithId_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileWithId_v3(string workstepId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithId_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileWithId_v3Async(string workstepId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithId_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileWithId_v4(string workstepId, string customizationId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithId_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileWithId_v4Async(string workstepId, string customizationId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartDocumentUpload_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string StartDocumentUpload_v3(string workstepId, string fileName, int timeToLive, long documentSize, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartDocumentUpload_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> StartDocumentUpload_v3Async(string workstepId, string fileName, int timeToLive, long documentSize, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartDocumentUpload_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string StartDocumentUpload_v4(string workstepId, string customizationId, string fileName, int timeToLive, long documentSize, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartDocumentUpload_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<string> StartDocumentUpload_v4Async(string workstepId, string customizationId, string fileName, int timeToLive, long documentSize, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocumentChunk_v4Response UploadDocumentChunk_v4(UploadDocumentChunk_v4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocumentChunk_v4Response> UploadDocumentChunk_v4Async(UploadDocumentChunk_v4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocumentChunk_v5Response UploadDocumentChunk_v5(UploadDocumentChunk_v5Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocumentChunk_v5", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocumentChunk_v5Response> UploadDocumentChunk_v5Async(UploadDocumentChunk_v5Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocument_v3Response UploadDocument_v3(UploadDocument_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocument_v3Response> UploadDocument_v3Async(UploadDocument_v3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadDocument_v4Response UploadDocument_v4(UploadDocument_v4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UploadDocument_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadDocument_v4Response> UploadDocument_v4Async(UploadDocument_v4Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithIdChunk_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileWithIdChunk_v3(string workstepId, string fileId, long startIdx, long length, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithIdChunk_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileWithIdChunk_v3Async(string workstepId, string fileId, long startIdx, long length, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithIdChunk_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileWithIdChunk_v4(string workstepId, string customizationId, string fileId, long startIdx, long length, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileWithIdChunk_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileWithIdChunk_v4Async(string workstepId, string customizationId, string fileId, long startIdx, long length, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileInformation_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileInformation_v4(string workstepId, string customizationId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileInformation_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileInformation_v4Async(string workstepId, string customizationId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileInformation_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFileInformation_v3(string workstepId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFileInformation_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFileInformation_v3Async(string workstepId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/IsPasswordRequired_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string IsPasswordRequired_v2(string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/IsPasswordRequired_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> IsPasswordRequired_v2Async(string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/IsPasswordRequired_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string IsPasswordRequired_v3(string customizationId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/IsPasswordRequired_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> IsPasswordRequired_v3Async(string customizationId, string fileId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SetPassword_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SetPassword_v2(string fileId, string password, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SetPassword_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SetPassword_v2Async(string fileId, string password, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SetPassword_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SetPassword_v3(string customizationId, string fileId, string password, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SetPassword_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SetPassword_v3Async(string customizationId, string fileId, string password, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateAdhocWorkstep_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CreateAdhocWorkstep_v3(string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateAdhocWorkstep_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CreateAdhocWorkstep_v3Async(string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateAdhocWorkstep_v4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CreateAdhocWorkstep_v4(string customizationId, string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateAdhocWorkstep_v4", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CreateAdhocWorkstep_v4Async(string customizationId, string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetLicenseDetailsForUser_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetLicenseDetailsForUser_v1(string email, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetLicenseDetailsForUser_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetLicenseDetailsForUser_v1Async(string email, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetLicenseDetailsForUser_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetLicenseDetailsForUser_v2(string customizationId, string email, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetLicenseDetailsForUser_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetLicenseDetailsForUser_v2Async(string customizationId, string email, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UpdateLicenseActiveState_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateLicenseActiveState_v1(string updateLicenseActiveStateConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UpdateLicenseActiveState_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> UpdateLicenseActiveState_v1Async(string updateLicenseActiveStateConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UpdateLicenseActiveState_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateLicenseActiveState_v2(string customizationId, string updateLicenseActiveStateConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UpdateLicenseActiveState_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> UpdateLicenseActiveState_v2Async(string customizationId, string updateLicenseActiveStateConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformation_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetClientLicenseInformation_v1(string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformation_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetClientLicenseInformation_v1Async(string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformation_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetClientLicenseInformation_v2(string customizationId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformation_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetClientLicenseInformation_v2Async(string customizationId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformationForDeviceDriver_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetClientLicenseInformationForDeviceDriver_v1(string transactionInformation, string connectionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformationForDeviceDriver_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetClientLicenseInformationForDeviceDriver_v1Async(string transactionInformation, string connectionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformationForDeviceDriver_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetClientLicenseInformationForDeviceDriver_v2(string customizationId, string transactionInformation, string connectionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetClientLicenseInformationForDeviceDriver_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetClientLicenseInformationForDeviceDriver_v2Async(string customizationId, string transactionInformation, string connectionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateWorkstepAdobe_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CreateWorkstepAdobe_v1(string documentId, string workstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateWorkstepAdobe_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CreateWorkstepAdobe_v1Async(string documentId, string workstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateWorkstepAdobe_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CreateWorkstepAdobe_v2(string[] documentIds, string workstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateWorkstepAdobe_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CreateWorkstepAdobe_v2Async(string[] documentIds, string workstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateWorkstepAdobe_v3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CreateWorkstepAdobe_v3(string customizationId, string[] documentIds, string workstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CreateWorkstepAdobe_v3", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CreateWorkstepAdobe_v3Async(string customizationId, string[] documentIds, string workstepConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetOriginalWorkstepConfiguration_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetOriginalWorkstepConfiguration_v1(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetOriginalWorkstepConfiguration_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetOriginalWorkstepConfiguration_v1Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RotateWorkstepDocumentPages_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string RotateWorkstepDocumentPages_v1(string workstepId, string rotationConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RotateWorkstepDocumentPages_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> RotateWorkstepDocumentPages_v1Async(string workstepId, string rotationConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetServerInformation_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetServerInformation_v1();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetServerInformation_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetServerInformation_v1Async();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetServerInformation_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetServerInformation_v2(string customizationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetServerInformation_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetServerInformation_v2Async(string customizationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedWorkstepDocuments_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetFlattenedWorkstepDocuments_v1(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetFlattenedWorkstepDocuments_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetFlattenedWorkstepDocuments_v1Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AuthenticateForWorkstep_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AuthenticateForWorkstep_v1(string workstepId, string provider, string code, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AuthenticateForWorkstep_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AuthenticateForWorkstep_v1Async(string workstepId, string provider, string code, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AcceptWorkstepAgreement_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AcceptWorkstepAgreement_v1(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AcceptWorkstepAgreement_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AcceptWorkstepAgreement_v1Async(string workstepId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/DeclineWorkstepAgreement_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string DeclineWorkstepAgreement_v1(string workstepId, string reason, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/DeclineWorkstepAgreement_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> DeclineWorkstepAgreement_v1Async(string workstepId, string reason, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UpdateAuthenticationMethod_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateAuthenticationMethod_v1(string workstepId, string configuration, string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/UpdateAuthenticationMethod_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> UpdateAuthenticationMethod_v1Async(string workstepId, string configuration, string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SendTransactionCode_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SendTransactionCode_v1(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SendTransactionCode_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SendTransactionCode_v1Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CancelTransactionCode_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CancelTransactionCode_v1(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/CancelTransactionCode_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> CancelTransactionCode_v1Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendFileToWorkstep_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AppendFileToWorkstep_v1(string workstepId, string documentId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendFileToWorkstep_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AppendFileToWorkstep_v1Async(string workstepId, string documentId, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendTasksToWorkstep_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AppendTasksToWorkstep_v1(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendTasksToWorkstep_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AppendTasksToWorkstep_v1Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SetOptionalDocumentState_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SetOptionalDocumentState_v1(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SetOptionalDocumentState_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SetOptionalDocumentState_v1Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ColorizeWorkstepFormFields_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ColorizeWorkstepFormFields_v1(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ColorizeWorkstepFormFields_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ColorizeWorkstepFormFields_v1Async(string workstepId, string configuration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendEventToAuditTrail_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AppendEventToAuditTrail_v1(string workstepId, string auditTrailEvent, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AppendEventToAuditTrail_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AppendEventToAuditTrail_v1Async(string workstepId, string auditTrailEvent, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetAuditTrailWithId_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetAuditTrailWithId_v1(string workstepId, string getAuditTrailConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/GetAuditTrailWithId_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetAuditTrailWithId_v1Async(string workstepId, string getAuditTrailConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/PrepareAuthentication_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PrepareAuthentication_v1(string workstepId, string provider, string prepareAuthenticationInformation, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/PrepareAuthentication_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> PrepareAuthentication_v1Async(string workstepId, string provider, string prepareAuthenticationInformation, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SendTransactionCode_v2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SendTransactionCode_v2(string workstepId, string prepareSendTransactionCodeConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/SendTransactionCode_v2", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SendTransactionCode_v2Async(string workstepId, string prepareSendTransactionCodeConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ConfirmTransactionCode_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ConfirmTransactionCode_v1(string workstepId, string confirmTransactionCodeConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ConfirmTransactionCode_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ConfirmTransactionCode_v1Async(string workstepId, string confirmTransactionCodeConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RequestInformationForSendTransactionCode_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string RequestInformationForSendTransactionCode_v1(string workstepId, string requestInformationForSendTransactionCodeConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/RequestInformationForSendTransactionCode_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> RequestInformationForSendTransactionCode_v1Async(string workstepId, string requestInformationForSendTransactionCodeConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddPredefinedTypewriterAnnotations_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AddPredefinedTypewriterAnnotations_v1(string workstepId, string predefinedTypewriterAnnotationInformation, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/AddPredefinedTypewriterAnnotations_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AddPredefinedTypewriterAnnotations_v1Async(string workstepId, string predefinedTypewriterAnnotationInformation, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/PreparePayload_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PreparePayload_v1(string workstepId, string preparePayloadConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/PreparePayload_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> PreparePayload_v1Async(string workstepId, string preparePayloadConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ExtendPayload_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ExtendPayload_v1(string workstepId, string extendPayloadConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/ExtendPayload_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ExtendPayload_v1Async(string workstepId, string extendPayloadConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartExternalSigningProcess_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string StartExternalSigningProcess_v1(string workstepId, string signingConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/StartExternalSigningProcess_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> StartExternalSigningProcess_v1Async(string workstepId, string signingConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinishExternalSigningProcess_v1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string FinishExternalSigningProcess_v1(string workstepId, string signingConfiguration, string transactionInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://com.quateza.server.workstepController.Process/FinishExternalSigningProcess_v1", ReplyAction="*")]
        System.Threading.Tasks.Task<string> FinishExternalSigningProcess_v1Async(string workstepId, string signingConfiguration, string transactionInformation);
    }
}
