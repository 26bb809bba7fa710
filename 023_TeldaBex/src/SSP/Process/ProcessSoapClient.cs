namespace TeldaBex.SSP.Process {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddPictureAnnotation_v1", WrapperNamespace="http://com.quateza.server.workstepController.Process/", IsWrapped=true)]
    public class AddPictureAnnotation_v1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=0)]
        public string workstepId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=1)]
        public string annotationConfig;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] annotationContent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=3)]
        public string transactionInformation;
        
        public AddPictureAnnotation_v1Request() {
        }
        
        public AddPictureAnnotation_v1Request(string workstepId, string annotationConfig, byte[] annotationContent, string transactionInformation) {
            this.workstepId = workstepId;
            this.annotationConfig = annotationConfig;
            this.annotationContent = annotationContent;
            this.transactionInformation = transactionInformation;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadDocumentChunk_v4", WrapperNamespace="http://com.quateza.server.workstepController.Process/", IsWrapped=true)]
    public class UploadDocumentChunk_v4Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=0)]
        public string workstepId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=1)]
        public string fileId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=2)]
        public long offset;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] chunk;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=4)]
        public string transactionInformation;
        
        public UploadDocumentChunk_v4Request() {
        }
        
        public UploadDocumentChunk_v4Request(string workstepId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            this.workstepId = workstepId;
            this.fileId = fileId;
            this.offset = offset;
            this.chunk = chunk;
            this.transactionInformation = transactionInformation;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadDocumentChunk_v5", WrapperNamespace="http://com.quateza.server.workstepController.Process/", IsWrapped=true)]
    public class UploadDocumentChunk_v5Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=0)]
        public string workstepId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=1)]
        public string customizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=2)]
        public string fileId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=3)]
        public long offset;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] chunk;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=5)]
        public string transactionInformation;
        
        public UploadDocumentChunk_v5Request() {
        }
        
        public UploadDocumentChunk_v5Request(string workstepId, string customizationId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            this.workstepId = workstepId;
            this.customizationId = customizationId;
            this.fileId = fileId;
            this.offset = offset;
            this.chunk = chunk;
            this.transactionInformation = transactionInformation;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadDocument_v3", WrapperNamespace="http://com.quateza.server.workstepController.Process/", IsWrapped=true)]
    public class UploadDocument_v3Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=0)]
        public string workstepId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] document;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=2)]
        public string fileName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=3)]
        public int timeToLive;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=4)]
        public string transactionInformation;
        
        public UploadDocument_v3Request() {
        }
        
        public UploadDocument_v3Request(string workstepId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            this.workstepId = workstepId;
            this.document = document;
            this.fileName = fileName;
            this.timeToLive = timeToLive;
            this.transactionInformation = transactionInformation;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadDocument_v4", WrapperNamespace="http://com.quateza.server.workstepController.Process/", IsWrapped=true)]
    public class UploadDocument_v4Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=0)]
        public string workstepId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=1)]
        public string customizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] document;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=3)]
        public string fileName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=4)]
        public int timeToLive;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://com.quateza.server.workstepController.Process/", Order=5)]
        public string transactionInformation;
        
        public UploadDocument_v4Request() {
        }
        
        public UploadDocument_v4Request(string workstepId, string customizationId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            this.workstepId = workstepId;
            this.customizationId = customizationId;
            this.document = document;
            this.fileName = fileName;
            this.timeToLive = timeToLive;
            this.transactionInformation = transactionInformation;
        }
    }
}
