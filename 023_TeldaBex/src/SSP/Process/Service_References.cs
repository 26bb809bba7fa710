/*
 * Provides the client side of a SOAP service for document worksteps. The classes before the client
 * are request and response bodies for the operations whose payloads carry byte arrays, and the
 * client class sends every operation through a WCF channel. For those byte-carrying operations,
 * each public method copies its arguments into a new request object and calls a hidden explicit
 * interface method, which hands the object to ClientBase's Channel; the public method then returns
 * the single string field of the reply. Every other operation passes its strings, ints, longs or
 * string arrays straight to the channel and returns the reply string unchanged. Nothing here ties
 * one call to another, so any ordering the service expects has to be kept by the caller.
 */
namespace TeldaBex.SSP.Process {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v1Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
        public byte[] document;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string fileName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        [global::System.ComponentModel.DefaultValueAttribute(-1)]
        public int timeToLive = -1;

        /// <remarks/>
        public UploadDocument_v1Request() {
        }
        
        /// <remarks/>
        public UploadDocument_v1Request(byte[] document, string fileName, int timeToLive) {
            // Copies the arguments without checking them. A null document or fileName stays null,
            // and because these elements are not marked nullable, the XML serializer writes no
            // element for them at all rather than an empty one.
            this.document = document;
            // fileName is serialized second (Order 1), after the base64 document; the Order values
            // fix the element order on the wire, not the order of these assignments.
            this.fileName = fileName;
            // Replaces the -1 set by the field initializer. The field also carries a default value
            // of -1, so the serializer leaves the timeToLive element out when -1 is passed and
            // writes it for any other value: 3600 goes out as an element holding 3600, while -1
            // sends nothing.
            this.timeToLive = timeToLive;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v1Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocument_v1Result;

        /// <remarks/>
        public UploadDocument_v1Response() {
        }
        
        /// <remarks/>
        public UploadDocument_v1Response(string UploadDocument_v1Result) {
            // The reply body holds a single string. The serializer builds instances through the
            // parameterless constructor and fills the field from the reply, so this constructor
            // only serves code that assembles a response object itself.
            this.UploadDocument_v1Result = UploadDocument_v1Result;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v1Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string fileId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] chunk;

        /// <remarks/>
        public UploadDocumentChunk_v1Request() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v1Request(string fileId, byte[] chunk) {
            // fileId is written first (Order 0), ahead of the chunk bytes. This request has no
            // offset, so nothing in the message itself says where the bytes belong beyond what
            // fileId names.
            this.fileId = fileId;
            // The array reference is stored, not copied, so changing the array before the call is
            // sent changes what is sent. On the wire the bytes are base64 and grow by a third: a
            // 3,000-byte chunk becomes 4,000 characters, and a 4,096-byte chunk becomes 5,464.
            this.chunk = chunk;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v1Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocumentChunk_v1Result;

        /// <remarks/>
        public UploadDocumentChunk_v1Response() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v1Response(string UploadDocumentChunk_v1Result) {
            // Holds the reply string for the v1 chunk call. The client's public wrapper returns
            // exactly this field and drops the object around it.
            this.UploadDocumentChunk_v1Result = UploadDocumentChunk_v1Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v3Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string fileId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long offset;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
        public byte[] chunk;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string transactionInformation;

        /// <remarks/>
        public UploadDocumentChunk_v3Request() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v3Request(string fileId, long offset, byte[] chunk, string transactionInformation) {
            // Unlike the v1 chunk request, this one also carries an offset and
            // transactionInformation, serialized in the order fileId, offset, chunk,
            // transactionInformation.
            this.fileId = fileId;
            // offset is a long with no default-value attribute, so it is always written, zero
            // included. A long also holds positions beyond 2,147,483,647, the largest int, so
            // offsets in files over 2 GB still fit.
            this.offset = offset;
            // The chunk reference is kept as given. A null chunk sends no element, while an empty
            // array sends an empty base64 element; these are two different messages.
            this.chunk = chunk;
            // A null transactionInformation is left out of the message; an empty string is written
            // as an empty element.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v3Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocumentChunk_v3Result;

        /// <remarks/>
        public UploadDocumentChunk_v3Response() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v3Response(string UploadDocumentChunk_v3Result) {
            // Reply body for the v3 chunk call. It is read through UploadDocumentChunk_v3Result,
            // either by the sync wrapper or by the caller of the async wrapper.
            this.UploadDocumentChunk_v3Result = UploadDocumentChunk_v3Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v2Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
        public byte[] document;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string fileName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        [global::System.ComponentModel.DefaultValueAttribute(-1)]
        public int timeToLive = -1;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string transactionInformation;

        /// <remarks/>
        public UploadDocument_v2Request() {
        }
        
        /// <remarks/>
        public UploadDocument_v2Request(byte[] document, string fileName, int timeToLive, string transactionInformation) {
            // Same fields as the v1 upload request plus transactionInformation at Order 3. The
            // document reference is stored, so the byte array must not be reused before the call
            // completes.
            this.document = document;
            // fileName goes out at Order 1; a null name produces no element because the field is
            // not marked nullable.
            this.fileName = fileName;
            // As in v1, passing -1 matches the declared default, so no timeToLive element is sent;
            // any other value, including 0, is written.
            this.timeToLive = timeToLive;
            // transactionInformation is the last element of the body; a null value omits it.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v2Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocument_v2Result;

        /// <remarks/>
        public UploadDocument_v2Response() {
        }
        
        /// <remarks/>
        public UploadDocument_v2Response(string UploadDocument_v2Result) {
            // Carries the v2 upload reply as one string that this code never parses; its format is
            // defined by the service.
            this.UploadDocument_v2Result = UploadDocument_v2Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddAttachmentToWorkstepDocument_v2Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] attachmentContent;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string attachmentName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string attachmentId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string transactionInformation;

        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v2Request() {
        }
        
        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v2Request(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, string transactionInformation) {
            // workstepId is serialized first and is required by nothing here; a null id simply
            // leaves the element out.
            this.workstepId = workstepId;
            // attachmentContent is encoded as base64, so a 30,000-byte attachment becomes 40,000
            // characters in the message body.
            this.attachmentContent = attachmentContent;
            // attachmentName and attachmentId are two separate strings at Order 2 and 3; each is
            // dropped from the message when null.
            this.attachmentName = attachmentName;
            this.attachmentId = attachmentId;
            // transactionInformation closes the body at Order 4.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddAttachmentToWorkstepDocument_v2Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AddAttachmentToWorkstepDocument_v2Result;

        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v2Response() {
        }
        
        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v2Response(string AddAttachmentToWorkstepDocument_v2Result) {
            // Holds the reply to the v2 attachment call; the sync wrapper unwraps it and the async
            // wrapper leaves it to the caller.
            this.AddAttachmentToWorkstepDocument_v2Result = AddAttachmentToWorkstepDocument_v2Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddAttachmentToWorkstepDocument_v3Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] attachmentContent;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string attachmentName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string attachmentId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int docRefNumber;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string transactionInformation;

        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v3Request() {
        }
        
        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v3Request(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, int docRefNumber, string transactionInformation) {
            // Same fields as the v2 attachment request, with an int docRefNumber inserted at Order
            // 4 before transactionInformation.
            this.workstepId = workstepId;
            this.attachmentContent = attachmentContent;
            this.attachmentName = attachmentName;
            this.attachmentId = attachmentId;
            // docRefNumber is a value type with no default-value attribute, so it is always
            // written; passing 0 sends an explicit 0 rather than leaving the element out.
            this.docRefNumber = docRefNumber;
            // transactionInformation moves to Order 5 in this version because docRefNumber takes
            // Order 4.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddAttachmentToWorkstepDocument_v3Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AddAttachmentToWorkstepDocument_v3Result;

        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v3Response() {
        }
        
        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v3Response(string AddAttachmentToWorkstepDocument_v3Result) {
            // Reply wrapper for the v3 attachment call, holding one string.
            this.AddAttachmentToWorkstepDocument_v3Result = AddAttachmentToWorkstepDocument_v3Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddAttachmentToWorkstepDocument_v4Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] attachmentContent;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string addAttachmentConfiguration;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string transactionInformation;

        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v4Request() {
        }
        
        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v4Request(string workstepId, byte[] attachmentContent, string addAttachmentConfiguration, string transactionInformation) {
            // In v4 the separate name and id fields are gone; this request carries only
            // workstepId, the base64 content, one configuration string and transactionInformation.
            this.workstepId = workstepId;
            this.attachmentContent = attachmentContent;
            // addAttachmentConfiguration is an opaque string at Order 2. This code does not build
            // or check its contents.
            this.addAttachmentConfiguration = addAttachmentConfiguration;
            // transactionInformation sits at Order 3 here, not Order 4 as in v2.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddAttachmentToWorkstepDocument_v4Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AddAttachmentToWorkstepDocument_v4Result;

        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v4Response() {
        }
        
        /// <remarks/>
        public AddAttachmentToWorkstepDocument_v4Response(string AddAttachmentToWorkstepDocument_v4Result) {
            // Reply wrapper for the v4 attachment call.
            this.AddAttachmentToWorkstepDocument_v4Result = AddAttachmentToWorkstepDocument_v4Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AppendDocumentToWorkstepDocument_v2Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] attachmentContent;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string attachmentName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string attachmentId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string transactionInformation;

        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v2Request() {
        }
        
        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v2Request(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, string transactionInformation) {
            // Field for field the same shape as the v2 attachment request (workstepId,
            // attachmentContent, attachmentName, attachmentId, transactionInformation), but a
            // distinct type with its own root element, so the two are not interchangeable.
            this.workstepId = workstepId;
            // The appended bytes travel in a field named attachmentContent even though this is the
            // append operation; they are base64-encoded like every other byte array here.
            this.attachmentContent = attachmentContent;
            this.attachmentName = attachmentName;
            this.attachmentId = attachmentId;
            // A null transactionInformation is omitted from the message.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AppendDocumentToWorkstepDocument_v2Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AppendDocumentToWorkstepDocument_v2Result;

        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v2Response() {
        }
        
        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v2Response(string AppendDocumentToWorkstepDocument_v2Result) {
            // Reply wrapper for the v2 append call.
            this.AppendDocumentToWorkstepDocument_v2Result = AppendDocumentToWorkstepDocument_v2Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AppendDocumentToWorkstepDocument_v3Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] attachmentContent;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string attachmentName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string attachmentId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int docRefNumber;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string transactionInformation;

        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v3Request() {
        }
        
        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v3Request(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, int docRefNumber, string transactionInformation) {
            // Adds docRefNumber at Order 4, mirroring the v3 attachment request.
            this.workstepId = workstepId;
            this.attachmentContent = attachmentContent;
            this.attachmentName = attachmentName;
            this.attachmentId = attachmentId;
            // Always serialized, since an int cannot be null and no default value is declared; 0
            // goes out as 0.
            this.docRefNumber = docRefNumber;
            // transactionInformation is at Order 5 in this version.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AppendDocumentToWorkstepDocument_v3Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AppendDocumentToWorkstepDocument_v3Result;

        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v3Response() {
        }
        
        /// <remarks/>
        public AppendDocumentToWorkstepDocument_v3Response(string AppendDocumentToWorkstepDocument_v3Result) {
            // Reply wrapper for the v3 append call.
            this.AppendDocumentToWorkstepDocument_v3Result = AppendDocumentToWorkstepDocument_v3Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddPictureAnnotation_v1Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string annotationConfig;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
        public byte[] annotationContent;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string transactionInformation;

        /// <remarks/>
        public AddPictureAnnotation_v1Request() {
        }
        
        /// <remarks/>
        public AddPictureAnnotation_v1Request(string workstepId, string annotationConfig, byte[] annotationContent, string transactionInformation) {
            // Here the configuration string precedes the bytes: workstepId, annotationConfig,
            // annotationContent, transactionInformation, at Orders 0 to 3.
            this.workstepId = workstepId;
            // annotationConfig is passed through untouched; its format is not known to this code.
            this.annotationConfig = annotationConfig;
            // annotationContent is base64 on the wire; a 12,000-byte image becomes 16,000
            // characters.
            this.annotationContent = annotationContent;
            // transactionInformation is the last element and is omitted when null.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class AddPictureAnnotation_v1Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AddPictureAnnotation_v1Result;

        /// <remarks/>
        public AddPictureAnnotation_v1Response() {
        }
        
        /// <remarks/>
        public AddPictureAnnotation_v1Response(string AddPictureAnnotation_v1Result) {
            // Reply wrapper for the picture annotation call.
            this.AddPictureAnnotation_v1Result = AddPictureAnnotation_v1Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v4Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string fileId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long offset;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=3)]
        public byte[] chunk;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string transactionInformation;

        /// <remarks/>
        public UploadDocumentChunk_v4Request() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v4Request(string workstepId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            // Extends the v3 chunk request by putting workstepId first, which moves every other
            // field one Order later.
            this.workstepId = workstepId;
            this.fileId = fileId;
            // offset is a long at Order 2 and is always written, so sending the first chunk with
            // offset 0 produces an explicit zero element.
            this.offset = offset;
            // The chunk array is referenced, not copied; reusing one buffer for the next chunk
            // before this call has been sent would change this chunk's content.
            this.chunk = chunk;
            // transactionInformation ends the body at Order 4.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v4Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocumentChunk_v4Result;

        /// <remarks/>
        public UploadDocumentChunk_v4Response() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v4Response(string UploadDocumentChunk_v4Result) {
            // Reply wrapper for the v4 chunk call.
            this.UploadDocumentChunk_v4Result = UploadDocumentChunk_v4Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v5Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string customizationId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string fileId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long offset;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=4)]
        public byte[] chunk;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string transactionInformation;

        /// <remarks/>
        public UploadDocumentChunk_v5Request() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v5Request(string workstepId, string customizationId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            // Six fields in this order: workstepId, customizationId, fileId, offset, chunk,
            // transactionInformation.
            this.workstepId = workstepId;
            // customizationId is new in v5 and is placed second; a null value omits it from the
            // message.
            this.customizationId = customizationId;
            this.fileId = fileId;
            // As in v3 and v4, offset is a long and is never left out.
            this.offset = offset;
            // A 65,536-byte chunk becomes 87,384 base64 characters, since 65,536 bytes round up to
            // 21,846 groups of three and each group yields four characters.
            this.chunk = chunk;
            // transactionInformation ends the body at Order 5.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocumentChunk_v5Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocumentChunk_v5Result;

        /// <remarks/>
        public UploadDocumentChunk_v5Response() {
        }
        
        /// <remarks/>
        public UploadDocumentChunk_v5Response(string UploadDocumentChunk_v5Result) {
            // Reply wrapper for the v5 chunk call.
            this.UploadDocumentChunk_v5Result = UploadDocumentChunk_v5Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v3Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] document;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string fileName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        [global::System.ComponentModel.DefaultValueAttribute(-1)]
        public int timeToLive = -1;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string transactionInformation;

        /// <remarks/>
        public UploadDocument_v3Request() {
        }
        
        /// <remarks/>
        public UploadDocument_v3Request(string workstepId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            // Adds workstepId ahead of the v2 upload fields, so document moves to Order 1 and
            // fileName to Order 2.
            this.workstepId = workstepId;
            // The whole document goes in one message as base64; a 1,500,000-byte file becomes
            // 2,000,000 characters.
            this.document = document;
            this.fileName = fileName;
            // Passing -1 leaves timeToLive out of the message, the same as in v1 and v2.
            this.timeToLive = timeToLive;
            // transactionInformation is at Order 4.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v3Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocument_v3Result;

        /// <remarks/>
        public UploadDocument_v3Response() {
        }
        
        /// <remarks/>
        public UploadDocument_v3Response(string UploadDocument_v3Result) {
            // Reply wrapper for the v3 upload call.
            this.UploadDocument_v3Result = UploadDocument_v3Result;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v4Request {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string workstepId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string customizationId;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
        public byte[] document;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string fileName;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        [global::System.ComponentModel.DefaultValueAttribute(-1)]
        public int timeToLive = -1;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string transactionInformation;

        /// <remarks/>
        public UploadDocument_v4Request() {
        }
        
        /// <remarks/>
        public UploadDocument_v4Request(string workstepId, string customizationId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            // The v4 upload request inserts customizationId after workstepId; the other fields
            // each shift one Order later.
            this.workstepId = workstepId;
            // A null customizationId produces no element.
            this.customizationId = customizationId;
            // The document array reference is kept as passed.
            this.document = document;
            this.fileName = fileName;
            // The -1 default rule still applies: -1 omits the element, while 0 or a positive value
            // is written.
            this.timeToLive = timeToLive;
            // transactionInformation is at Order 5.
            this.transactionInformation = transactionInformation;
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://workstep.infotrust.com/payload/process", IsNullable=false)]
    public partial class UploadDocument_v4Response {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UploadDocument_v4Result;

        /// <remarks/>
        public UploadDocument_v4Response() {
        }
        
        /// <remarks/>
        public UploadDocument_v4Response(string UploadDocument_v4Result) {
            // Reply wrapper for the v4 upload call.
            this.UploadDocument_v4Result = UploadDocument_v4Result;
        }
    }

    /// <summary>
    /// Client proxy: derives from ClientBase over the ProcessWorkstepControllerSoap contract and
    /// also implements that contract itself. Each operation with a wrapper message therefore
    /// appears twice, once as a hidden interface method taking the request object and once as a
    /// public method taking plain arguments. The debugger steps over these members. An instance
    /// owns one channel, which the caller must Close, or Abort after a fault, to release it.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProcessWorkstepControllerSoapClient : global::System.ServiceModel.ClientBase<ProcessWorkstepControllerSoap>, ProcessWorkstepControllerSoap {
        
        /// <summary>
        /// Takes the endpoint for this contract from the application configuration. ClientBase
        /// throws if the configuration holds no endpoint for the contract or more than one, so this
        /// form needs exactly one.
        /// </summary>
        public ProcessWorkstepControllerSoapClient() {
        }
        
        /// <summary>
        /// Picks a named endpoint element from configuration, which is required when more than one
        /// endpoint for this contract is configured.
        /// </summary>
        public ProcessWorkstepControllerSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Uses the named endpoint's binding and behaviors from configuration but replaces its
        /// address with the given URI string.
        /// </summary>
        public ProcessWorkstepControllerSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Same as the string overload, but the address comes as an EndpointAddress object, which
        /// can also carry identity and headers.
        /// </summary>
        public ProcessWorkstepControllerSoapClient(string endpointConfigurationName, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Needs no configuration file: the binding and the address both come from code.
        /// </summary>
        public ProcessWorkstepControllerSoapClient(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Hidden from IntelliSense by the Advanced browsable state, and callable only through the
        /// interface. It passes the request object unchanged to the channel, which ClientBase
        /// creates on first use and opens on the first call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocument_v1Response ProcessWorkstepControllerSoap.UploadDocument_v1(UploadDocument_v1Request request) {
            return base.Channel.UploadDocument_v1(request);
        }
        
        /// <summary>
        /// Public form that takes plain arguments. It builds the request, sends it through the
        /// interface method above and returns only the result string.
        /// </summary>
        public string UploadDocument_v1(byte[] document, string fileName, int timeToLive) {
            // A new request object is made on every call, so concurrent calls do not share request
            // state; the parameterless constructor leaves timeToLive at -1 until it is assigned
            // below.
            UploadDocument_v1Request inValue = new UploadDocument_v1Request();
            inValue.document = document;
            inValue.fileName = fileName;
            // Passing -1 keeps the element out of the message because of the declared default; any
            // other value is sent.
            inValue.timeToLive = timeToLive;
            // The cast is needed to reach the explicit implementation, because no public method
            // takes the request object. A SOAP fault or transport error throws here, so the next
            // line never runs in that case.
            UploadDocument_v1Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v1(inValue);
            // Only the string field is returned, and the response object is discarded.
            return retVal.UploadDocument_v1Result;
        }
        
        /// <summary>
        /// Returns the channel's task directly without awaiting it, so errors surface when the
        /// caller awaits the task, not when this method returns.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocument_v1Response> ProcessWorkstepControllerSoap.UploadDocument_v1Async(UploadDocument_v1Request request) {
            return base.Channel.UploadDocument_v1Async(request);
        }
        
        /// <summary>
        /// Unlike the sync form, this returns a Task of the whole response object, not the string;
        /// callers read UploadDocument_v1Result after the task completes.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocument_v1Response> UploadDocument_v1Async(byte[] document, string fileName, int timeToLive) {
            UploadDocument_v1Request inValue = new UploadDocument_v1Request();
            inValue.document = document;
            inValue.fileName = fileName;
            inValue.timeToLive = timeToLive;
            // Goes through the interface method for the same reason as the sync form: the explicit
            // implementation is unreachable otherwise.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v1Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v1 chunk upload; it forwards the request object to the
        /// channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocumentChunk_v1Response ProcessWorkstepControllerSoap.UploadDocumentChunk_v1(UploadDocumentChunk_v1Request request) {
            return base.Channel.UploadDocumentChunk_v1(request);
        }
        
        /// <summary>
        /// Sends one chunk for fileId. No offset is included, and the client keeps no count of
        /// chunks already sent.
        /// </summary>
        public string UploadDocumentChunk_v1(string fileId, byte[] chunk) {
            UploadDocumentChunk_v1Request inValue = new UploadDocumentChunk_v1Request();
            inValue.fileId = fileId;
            inValue.chunk = chunk;
            // Any fault raised by the service surfaces here as an exception from the channel call.
            UploadDocumentChunk_v1Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v1(inValue);
            // Returns the reply string; this code does not interpret it.
            return retVal.UploadDocumentChunk_v1Result;
        }
        
        /// <summary>
        /// The task comes from the channel and is returned as is.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocumentChunk_v1Response> ProcessWorkstepControllerSoap.UploadDocumentChunk_v1Async(UploadDocumentChunk_v1Request request) {
            return base.Channel.UploadDocumentChunk_v1Async(request);
        }
        
        /// <summary>
        /// Returns the response wrapper inside a task; callers read UploadDocumentChunk_v1Result
        /// from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocumentChunk_v1Response> UploadDocumentChunk_v1Async(string fileId, byte[] chunk) {
            UploadDocumentChunk_v1Request inValue = new UploadDocumentChunk_v1Request();
            inValue.fileId = fileId;
            inValue.chunk = chunk;
            // Calls the hidden interface method through a cast, since it cannot be reached
            // directly.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v1Async(inValue);
        }
        
        /// <summary>
        /// Forwards both strings in the same order to the channel with no wrapper message; the
        /// returned string is handed back unchanged.
        /// </summary>
        public string GetFlattenedDocumentInformation_v2(string workstepId, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentInformation_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the call above; the task is not awaited here, so failures appear when the
        /// caller awaits it.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFlattenedDocumentInformation_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentInformation_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Same two-string shape as the information call above but a separate operation; the result
        /// is returned as the service sends it.
        /// </summary>
        public string GetFlattenedDocumentContent_v2(string workstepId, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentContent_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Returns the channel's task unchanged.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFlattenedDocumentContent_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentContent_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Takes a single documentId; the v3 and v4 versions further down take a string array
        /// instead.
        /// </summary>
        public string CreateAdhocWorkstep_v2(string documentId, string createAdhocWorkstepConfiguration, string transactionInformation) {
            return base.Channel.CreateAdhocWorkstep_v2(documentId, createAdhocWorkstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async form with the same three strings in the same order.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CreateAdhocWorkstep_v2Async(string documentId, string createAdhocWorkstepConfiguration, string transactionInformation) {
            return base.Channel.CreateAdhocWorkstep_v2Async(documentId, createAdhocWorkstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Reads by workstepId only; GetDocumentContent_v3 below adds an int docRefNumber between
        /// the id and transactionInformation.
        /// </summary>
        public string GetDocumentContent_v2(string workstepId, string transactionInformation) {
            return base.Channel.GetDocumentContent_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin; nothing is awaited or caught here.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetDocumentContent_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.GetDocumentContent_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Same parameters as GetDocumentContent_v2, but a different operation on the channel.
        /// </summary>
        public string GetDocumentContentInformation_v2(string workstepId, string transactionInformation) {
            return base.Channel.GetDocumentContentInformation_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the content information call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetDocumentContentInformation_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.GetDocumentContentInformation_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Looks up by fileId alone; v3 adds workstepId in front.
        /// </summary>
        public string GetFileWithId_v2(string fileId, string transactionInformation) {
            return base.Channel.GetFileWithId_v2(fileId, transactionInformation);
        }
        
        /// <summary>
        /// Returns the channel's task without changes.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileWithId_v2Async(string fileId, string transactionInformation) {
            return base.Channel.GetFileWithId_v2Async(fileId, transactionInformation);
        }
        
        /// <summary>
        /// Takes timeToLive as an int and documentSize as a long, so sizes above 2,147,483,647
        /// bytes can be passed. The client does not check that documentSize matches the bytes sent
        /// later in chunks.
        /// </summary>
        public string StartDocumentUpload_v2(string fileName, int timeToLive, long documentSize, string transactionInformation) {
            return base.Channel.StartDocumentUpload_v2(fileName, timeToLive, documentSize, transactionInformation);
        }
        
        /// <summary>
        /// Async twin with the same four arguments in the same order.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> StartDocumentUpload_v2Async(string fileName, int timeToLive, long documentSize, string transactionInformation) {
            return base.Channel.StartDocumentUpload_v2Async(fileName, timeToLive, documentSize, transactionInformation);
        }
        
        /// <summary>
        /// Hidden interface method for the v3 chunk upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocumentChunk_v3Response ProcessWorkstepControllerSoap.UploadDocumentChunk_v3(UploadDocumentChunk_v3Request request) {
            return base.Channel.UploadDocumentChunk_v3(request);
        }
        
        /// <summary>
        /// Sends a chunk with an explicit offset. With 4,096-byte chunks a caller stepping through
        /// a buffer would pass offsets 0, 4096, 8192 and so on; the client forwards whatever value
        /// it is given without checking it.
        /// </summary>
        public string UploadDocumentChunk_v3(string fileId, long offset, byte[] chunk, string transactionInformation) {
            UploadDocumentChunk_v3Request inValue = new UploadDocumentChunk_v3Request();
            inValue.fileId = fileId;
            // offset is copied as given; a negative or repeated value is not rejected here.
            inValue.offset = offset;
            inValue.chunk = chunk;
            inValue.transactionInformation = transactionInformation;
            // A fault from the service throws here, before the result is read.
            UploadDocumentChunk_v3Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v3(inValue);
            // Returns the result string of the v3 chunk reply.
            return retVal.UploadDocumentChunk_v3Result;
        }
        
        /// <summary>
        /// Forwards the request object and returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocumentChunk_v3Response> ProcessWorkstepControllerSoap.UploadDocumentChunk_v3Async(UploadDocumentChunk_v3Request request) {
            return base.Channel.UploadDocumentChunk_v3Async(request);
        }
        
        /// <summary>
        /// Returns a Task of the v3 chunk response object rather than the string.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocumentChunk_v3Response> UploadDocumentChunk_v3Async(string fileId, long offset, byte[] chunk, string transactionInformation) {
            UploadDocumentChunk_v3Request inValue = new UploadDocumentChunk_v3Request();
            inValue.fileId = fileId;
            inValue.offset = offset;
            inValue.chunk = chunk;
            inValue.transactionInformation = transactionInformation;
            // The cast reaches the hidden interface method.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v3Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v2 single-message upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocument_v2Response ProcessWorkstepControllerSoap.UploadDocument_v2(UploadDocument_v2Request request) {
            return base.Channel.UploadDocument_v2(request);
        }
        
        /// <summary>
        /// Uploads the whole document in one message; for large files the chunked calls above split
        /// the same bytes over several messages.
        /// </summary>
        public string UploadDocument_v2(byte[] document, string fileName, int timeToLive, string transactionInformation) {
            UploadDocument_v2Request inValue = new UploadDocument_v2Request();
            inValue.document = document;
            inValue.fileName = fileName;
            // A timeToLive of -1 is not sent at all, because of the default value declared on the
            // request field.
            inValue.timeToLive = timeToLive;
            inValue.transactionInformation = transactionInformation;
            // The call blocks until the reply arrives or the binding's timeout throws.
            UploadDocument_v2Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v2(inValue);
            // Only UploadDocument_v2Result is returned.
            return retVal.UploadDocument_v2Result;
        }
        
        /// <summary>
        /// Returns the channel's task for the v2 upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocument_v2Response> ProcessWorkstepControllerSoap.UploadDocument_v2Async(UploadDocument_v2Request request) {
            return base.Channel.UploadDocument_v2Async(request);
        }
        
        /// <summary>
        /// The task yields the response object; callers read UploadDocument_v2Result from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocument_v2Response> UploadDocument_v2Async(byte[] document, string fileName, int timeToLive, string transactionInformation) {
            UploadDocument_v2Request inValue = new UploadDocument_v2Request();
            inValue.document = document;
            inValue.fileName = fileName;
            inValue.timeToLive = timeToLive;
            inValue.transactionInformation = transactionInformation;
            // Goes through the interface so that the explicit implementation runs.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v2Async(inValue);
        }
        
        /// <summary>
        /// Reads a range of a file given by startIdx and length, both longs; the reply is a string
        /// and this code does not decode it.
        /// </summary>
        public string GetFileWithIdChunk_v2(string fileId, long startIdx, long length, string transactionInformation) {
            return base.Channel.GetFileWithIdChunk_v2(fileId, startIdx, length, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the ranged read.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileWithIdChunk_v2Async(string fileId, long startIdx, long length, string transactionInformation) {
            return base.Channel.GetFileWithIdChunk_v2Async(fileId, startIdx, length, transactionInformation);
        }
        
        /// <summary>
        /// Forwards fileId and transactionInformation to the v2 file information operation.
        /// </summary>
        public string GetFileInformation_v2(string fileId, string transactionInformation) {
            return base.Channel.GetFileInformation_v2(fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin; the task is returned unchanged.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileInformation_v2Async(string fileId, string transactionInformation) {
            return base.Channel.GetFileInformation_v2Async(fileId, transactionInformation);
        }
        
        /// <summary>
        /// Fetches workstep information by id; the string reply is passed back as is.
        /// </summary>
        public string GetWorkstepInformation_v2(string workstepId, string transactionInformation) {
            return base.Channel.GetWorkstepInformation_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the workstep information call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetWorkstepInformation_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.GetWorkstepInformation_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// pdf2ImageConfig is an opaque string passed through to the service.
        /// </summary>
        public string GetWorkstepDocumentImages_v2(string workstepId, string pdf2ImageConfig, string transactionInformation) {
            return base.Channel.GetWorkstepDocumentImages_v2(workstepId, pdf2ImageConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin with the same argument order.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetWorkstepDocumentImages_v2Async(string workstepId, string pdf2ImageConfig, string transactionInformation) {
            return base.Channel.GetWorkstepDocumentImages_v2Async(workstepId, pdf2ImageConfig, transactionInformation);
        }
        
        /// <summary>
        /// Same parameters as the images call but a separate operation on the channel.
        /// </summary>
        public string GetWorkstepDocumentImageSection_v2(string workstepId, string pdf2ImageConfig, string transactionInformation) {
            return base.Channel.GetWorkstepDocumentImageSection_v2(workstepId, pdf2ImageConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin; errors surface on await.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetWorkstepDocumentImageSection_v2Async(string workstepId, string pdf2ImageConfig, string transactionInformation) {
            return base.Channel.GetWorkstepDocumentImageSection_v2Async(workstepId, pdf2ImageConfig, transactionInformation);
        }
        
        /// <summary>
        /// signatureConfig is forwarded unchanged; the Prepare and Finalize signing calls further
        /// down take the same three strings.
        /// </summary>
        public string SignWorkstepDocument_v2(string workstepId, string signatureConfig, string transactionInformation) {
            return base.Channel.SignWorkstepDocument_v2(workstepId, signatureConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the signing call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SignWorkstepDocument_v2Async(string workstepId, string signatureConfig, string transactionInformation) {
            return base.Channel.SignWorkstepDocument_v2Async(workstepId, signatureConfig, transactionInformation);
        }
        
        /// <summary>
        /// Hidden interface method for the v2 attachment call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        AddAttachmentToWorkstepDocument_v2Response ProcessWorkstepControllerSoap.AddAttachmentToWorkstepDocument_v2(AddAttachmentToWorkstepDocument_v2Request request) {
            return base.Channel.AddAttachmentToWorkstepDocument_v2(request);
        }
        
        /// <summary>
        /// Wraps five arguments into the v2 attachment request; attachmentName and attachmentId are
        /// independent strings, and either may be null.
        /// </summary>
        public string AddAttachmentToWorkstepDocument_v2(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, string transactionInformation) {
            AddAttachmentToWorkstepDocument_v2Request inValue = new AddAttachmentToWorkstepDocument_v2Request();
            inValue.workstepId = workstepId;
            // The content array is referenced, not copied.
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            inValue.transactionInformation = transactionInformation;
            // Throws on a fault, so no partial result is returned.
            AddAttachmentToWorkstepDocument_v2Response retVal = ((ProcessWorkstepControllerSoap)(this)).AddAttachmentToWorkstepDocument_v2(inValue);
            // Returns just the result string.
            return retVal.AddAttachmentToWorkstepDocument_v2Result;
        }
        
        /// <summary>
        /// Returns the channel's task for the request object.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v2Response> ProcessWorkstepControllerSoap.AddAttachmentToWorkstepDocument_v2Async(AddAttachmentToWorkstepDocument_v2Request request) {
            return base.Channel.AddAttachmentToWorkstepDocument_v2Async(request);
        }
        
        /// <summary>
        /// The task carries the v2 attachment response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v2Response> AddAttachmentToWorkstepDocument_v2Async(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, string transactionInformation) {
            AddAttachmentToWorkstepDocument_v2Request inValue = new AddAttachmentToWorkstepDocument_v2Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            inValue.transactionInformation = transactionInformation;
            // Reaches the explicit implementation through the interface.
            return ((ProcessWorkstepControllerSoap)(this)).AddAttachmentToWorkstepDocument_v2Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v3 attachment call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        AddAttachmentToWorkstepDocument_v3Response ProcessWorkstepControllerSoap.AddAttachmentToWorkstepDocument_v3(AddAttachmentToWorkstepDocument_v3Request request) {
            return base.Channel.AddAttachmentToWorkstepDocument_v3(request);
        }
        
        /// <summary>
        /// The same as v2 with an int docRefNumber before transactionInformation.
        /// </summary>
        public string AddAttachmentToWorkstepDocument_v3(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, int docRefNumber, string transactionInformation) {
            AddAttachmentToWorkstepDocument_v3Request inValue = new AddAttachmentToWorkstepDocument_v3Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            // docRefNumber is always sent, even when it is 0.
            inValue.docRefNumber = docRefNumber;
            inValue.transactionInformation = transactionInformation;
            // The channel call; faults throw here.
            AddAttachmentToWorkstepDocument_v3Response retVal = ((ProcessWorkstepControllerSoap)(this)).AddAttachmentToWorkstepDocument_v3(inValue);
            // Returns the v3 result string.
            return retVal.AddAttachmentToWorkstepDocument_v3Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v3Response> ProcessWorkstepControllerSoap.AddAttachmentToWorkstepDocument_v3Async(AddAttachmentToWorkstepDocument_v3Request request) {
            return base.Channel.AddAttachmentToWorkstepDocument_v3Async(request);
        }
        
        /// <summary>
        /// Async form returning the v3 attachment response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v3Response> AddAttachmentToWorkstepDocument_v3Async(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, int docRefNumber, string transactionInformation) {
            AddAttachmentToWorkstepDocument_v3Request inValue = new AddAttachmentToWorkstepDocument_v3Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            inValue.docRefNumber = docRefNumber;
            inValue.transactionInformation = transactionInformation;
            // Sends through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).AddAttachmentToWorkstepDocument_v3Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v4 attachment call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        AddAttachmentToWorkstepDocument_v4Response ProcessWorkstepControllerSoap.AddAttachmentToWorkstepDocument_v4(AddAttachmentToWorkstepDocument_v4Request request) {
            return base.Channel.AddAttachmentToWorkstepDocument_v4(request);
        }
        
        /// <summary>
        /// Replaces the name and id arguments of earlier versions with one configuration string.
        /// </summary>
        public string AddAttachmentToWorkstepDocument_v4(string workstepId, byte[] attachmentContent, string addAttachmentConfiguration, string transactionInformation) {
            AddAttachmentToWorkstepDocument_v4Request inValue = new AddAttachmentToWorkstepDocument_v4Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            // The configuration string is copied unchanged.
            inValue.addAttachmentConfiguration = addAttachmentConfiguration;
            inValue.transactionInformation = transactionInformation;
            // Throws on a fault.
            AddAttachmentToWorkstepDocument_v4Response retVal = ((ProcessWorkstepControllerSoap)(this)).AddAttachmentToWorkstepDocument_v4(inValue);
            // Returns the v4 result string.
            return retVal.AddAttachmentToWorkstepDocument_v4Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v4Response> ProcessWorkstepControllerSoap.AddAttachmentToWorkstepDocument_v4Async(AddAttachmentToWorkstepDocument_v4Request request) {
            return base.Channel.AddAttachmentToWorkstepDocument_v4Async(request);
        }
        
        /// <summary>
        /// Async v4 attachment; the task yields the response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<AddAttachmentToWorkstepDocument_v4Response> AddAttachmentToWorkstepDocument_v4Async(string workstepId, byte[] attachmentContent, string addAttachmentConfiguration, string transactionInformation) {
            AddAttachmentToWorkstepDocument_v4Request inValue = new AddAttachmentToWorkstepDocument_v4Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.addAttachmentConfiguration = addAttachmentConfiguration;
            inValue.transactionInformation = transactionInformation;
            // Goes through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).AddAttachmentToWorkstepDocument_v4Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v2 append call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        AppendDocumentToWorkstepDocument_v2Response ProcessWorkstepControllerSoap.AppendDocumentToWorkstepDocument_v2(AppendDocumentToWorkstepDocument_v2Request request) {
            return base.Channel.AppendDocumentToWorkstepDocument_v2(request);
        }
        
        /// <summary>
        /// Same arguments as the v2 attachment call but a different operation and request type.
        /// </summary>
        public string AppendDocumentToWorkstepDocument_v2(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, string transactionInformation) {
            AppendDocumentToWorkstepDocument_v2Request inValue = new AppendDocumentToWorkstepDocument_v2Request();
            inValue.workstepId = workstepId;
            // The appended bytes go in the field named attachmentContent.
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            inValue.transactionInformation = transactionInformation;
            // Faults throw from this channel call.
            AppendDocumentToWorkstepDocument_v2Response retVal = ((ProcessWorkstepControllerSoap)(this)).AppendDocumentToWorkstepDocument_v2(inValue);
            // Returns the v2 append result string.
            return retVal.AppendDocumentToWorkstepDocument_v2Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AppendDocumentToWorkstepDocument_v2Response> ProcessWorkstepControllerSoap.AppendDocumentToWorkstepDocument_v2Async(AppendDocumentToWorkstepDocument_v2Request request) {
            return base.Channel.AppendDocumentToWorkstepDocument_v2Async(request);
        }
        
        /// <summary>
        /// Async append; the task yields the v2 append response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<AppendDocumentToWorkstepDocument_v2Response> AppendDocumentToWorkstepDocument_v2Async(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, string transactionInformation) {
            AppendDocumentToWorkstepDocument_v2Request inValue = new AppendDocumentToWorkstepDocument_v2Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            inValue.transactionInformation = transactionInformation;
            // Uses the interface cast to reach the hidden method.
            return ((ProcessWorkstepControllerSoap)(this)).AppendDocumentToWorkstepDocument_v2Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v3 append call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        AppendDocumentToWorkstepDocument_v3Response ProcessWorkstepControllerSoap.AppendDocumentToWorkstepDocument_v3(AppendDocumentToWorkstepDocument_v3Request request) {
            return base.Channel.AppendDocumentToWorkstepDocument_v3(request);
        }
        
        /// <summary>
        /// Adds docRefNumber to the v2 append arguments.
        /// </summary>
        public string AppendDocumentToWorkstepDocument_v3(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, int docRefNumber, string transactionInformation) {
            AppendDocumentToWorkstepDocument_v3Request inValue = new AppendDocumentToWorkstepDocument_v3Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            // docRefNumber is written even when it is 0.
            inValue.docRefNumber = docRefNumber;
            inValue.transactionInformation = transactionInformation;
            // A fault throws here.
            AppendDocumentToWorkstepDocument_v3Response retVal = ((ProcessWorkstepControllerSoap)(this)).AppendDocumentToWorkstepDocument_v3(inValue);
            // Returns the v3 append result.
            return retVal.AppendDocumentToWorkstepDocument_v3Result;
        }
        
        /// <summary>
        /// Returns the channel's task unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AppendDocumentToWorkstepDocument_v3Response> ProcessWorkstepControllerSoap.AppendDocumentToWorkstepDocument_v3Async(AppendDocumentToWorkstepDocument_v3Request request) {
            return base.Channel.AppendDocumentToWorkstepDocument_v3Async(request);
        }
        
        /// <summary>
        /// Async v3 append returning the response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<AppendDocumentToWorkstepDocument_v3Response> AppendDocumentToWorkstepDocument_v3Async(string workstepId, byte[] attachmentContent, string attachmentName, string attachmentId, int docRefNumber, string transactionInformation) {
            AppendDocumentToWorkstepDocument_v3Request inValue = new AppendDocumentToWorkstepDocument_v3Request();
            inValue.workstepId = workstepId;
            inValue.attachmentContent = attachmentContent;
            inValue.attachmentName = attachmentName;
            inValue.attachmentId = attachmentId;
            inValue.docRefNumber = docRefNumber;
            inValue.transactionInformation = transactionInformation;
            // Sends through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).AppendDocumentToWorkstepDocument_v3Async(inValue);
        }
        
        /// <summary>
        /// Forwards workstepId, signatureConfig and transactionInformation. Nothing in the client
        /// links this call to FinalizeSignWorkstepDocument_v2; any pairing between them is up to
        /// the caller.
        /// </summary>
        public string PrepareSignWorkstepDocument_v2(string workstepId, string signatureConfig, string transactionInformation) {
            return base.Channel.PrepareSignWorkstepDocument_v2(workstepId, signatureConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the prepare call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> PrepareSignWorkstepDocument_v2Async(string workstepId, string signatureConfig, string transactionInformation) {
            return base.Channel.PrepareSignWorkstepDocument_v2Async(workstepId, signatureConfig, transactionInformation);
        }
        
        /// <summary>
        /// Takes the same three strings as the prepare call and forwards them unchanged.
        /// </summary>
        public string FinalizeSignWorkstepDocument_v2(string workstepId, string signatureConfig, string transactionInformation) {
            return base.Channel.FinalizeSignWorkstepDocument_v2(workstepId, signatureConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the finalize call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> FinalizeSignWorkstepDocument_v2Async(string workstepId, string signatureConfig, string transactionInformation) {
            return base.Channel.FinalizeSignWorkstepDocument_v2Async(workstepId, signatureConfig, transactionInformation);
        }
        
        /// <summary>
        /// annotationConfig is a plain string here, unlike the picture annotation call, which also
        /// sends bytes.
        /// </summary>
        public string AddFreeHandAnnotations_v2(string workstepId, string annotationConfig, string transactionInformation) {
            return base.Channel.AddFreeHandAnnotations_v2(workstepId, annotationConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin; the task is not awaited.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AddFreeHandAnnotations_v2Async(string workstepId, string annotationConfig, string transactionInformation) {
            return base.Channel.AddFreeHandAnnotations_v2Async(workstepId, annotationConfig, transactionInformation);
        }
        
        /// <summary>
        /// Hidden interface method for the picture annotation call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        AddPictureAnnotation_v1Response ProcessWorkstepControllerSoap.AddPictureAnnotation_v1(AddPictureAnnotation_v1Request request) {
            return base.Channel.AddPictureAnnotation_v1(request);
        }
        
        /// <summary>
        /// The only annotation call that carries bytes, so it goes through a wrapper message,
        /// unlike the typewriter and free-hand calls.
        /// </summary>
        public string AddPictureAnnotation_v1(string workstepId, string annotationConfig, byte[] annotationContent, string transactionInformation) {
            AddPictureAnnotation_v1Request inValue = new AddPictureAnnotation_v1Request();
            inValue.workstepId = workstepId;
            inValue.annotationConfig = annotationConfig;
            // The image array reference is stored unchanged.
            inValue.annotationContent = annotationContent;
            inValue.transactionInformation = transactionInformation;
            // A fault throws here.
            AddPictureAnnotation_v1Response retVal = ((ProcessWorkstepControllerSoap)(this)).AddPictureAnnotation_v1(inValue);
            // Returns the picture annotation result string.
            return retVal.AddPictureAnnotation_v1Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AddPictureAnnotation_v1Response> ProcessWorkstepControllerSoap.AddPictureAnnotation_v1Async(AddPictureAnnotation_v1Request request) {
            return base.Channel.AddPictureAnnotation_v1Async(request);
        }
        
        /// <summary>
        /// Async form returning the response object, not the string.
        /// </summary>
        public global::System.Threading.Tasks.Task<AddPictureAnnotation_v1Response> AddPictureAnnotation_v1Async(string workstepId, string annotationConfig, byte[] annotationContent, string transactionInformation) {
            AddPictureAnnotation_v1Request inValue = new AddPictureAnnotation_v1Request();
            inValue.workstepId = workstepId;
            inValue.annotationConfig = annotationConfig;
            inValue.annotationContent = annotationContent;
            inValue.transactionInformation = transactionInformation;
            // Goes through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).AddPictureAnnotation_v1Async(inValue);
        }
        
        /// <summary>
        /// Forwards the typewriter annotation config as a string.
        /// </summary>
        public string AddTypewriterAnnotations_v2(string workstepId, string annotationConfig, string transactionInformation) {
            return base.Channel.AddTypewriterAnnotations_v2(workstepId, annotationConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AddTypewriterAnnotations_v2Async(string workstepId, string annotationConfig, string transactionInformation) {
            return base.Channel.AddTypewriterAnnotations_v2Async(workstepId, annotationConfig, transactionInformation);
        }
        
        /// <summary>
        /// formsConfig is passed through as is.
        /// </summary>
        public string FillFormsGroup_v2(string workstepId, string formsConfig, string transactionInformation) {
            return base.Channel.FillFormsGroup_v2(workstepId, formsConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the form filling call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> FillFormsGroup_v2Async(string workstepId, string formsConfig, string transactionInformation) {
            return base.Channel.FillFormsGroup_v2Async(workstepId, formsConfig, transactionInformation);
        }
        
        /// <summary>
        /// confirmReadingId is forwarded in second position.
        /// </summary>
        public string ConfirmReading_v2(string workstepId, string confirmReadingId, string transactionInformation) {
            return base.Channel.ConfirmReading_v2(workstepId, confirmReadingId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the confirm reading call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ConfirmReading_v2Async(string workstepId, string confirmReadingId, string transactionInformation) {
            return base.Channel.ConfirmReading_v2Async(workstepId, confirmReadingId, transactionInformation);
        }
        
        /// <summary>
        /// hashConfig is forwarded; the returned string is not interpreted here.
        /// </summary>
        public string RetrieveDocumentHashForDocumentBinding_v2(string workstepId, string hashConfig, string transactionInformation) {
            return base.Channel.RetrieveDocumentHashForDocumentBinding_v2(workstepId, hashConfig, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> RetrieveDocumentHashForDocumentBinding_v2Async(string workstepId, string hashConfig, string transactionInformation) {
            return base.Channel.RetrieveDocumentHashForDocumentBinding_v2Async(workstepId, hashConfig, transactionInformation);
        }
        
        /// <summary>
        /// Takes only workstepId and transactionInformation.
        /// </summary>
        public string UndoLastAction_v2(string workstepId, string transactionInformation) {
            return base.Channel.UndoLastAction_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the undo call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> UndoLastAction_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.UndoLastAction_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// The v2 finish call takes no configuration; v3 below adds one between the id and
        /// transactionInformation.
        /// </summary>
        public string FinishWorkstep_v2(string workstepId, string transactionInformation) {
            return base.Channel.FinishWorkstep_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> FinishWorkstep_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.FinishWorkstep_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// finishConfiguration goes in second position.
        /// </summary>
        public string FinishWorkstep_v3(string workstepId, string finishConfiguration, string transactionInformation) {
            return base.Channel.FinishWorkstep_v3(workstepId, finishConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin of the v3 finish call.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> FinishWorkstep_v3Async(string workstepId, string finishConfiguration, string transactionInformation) {
            return base.Channel.FinishWorkstep_v3Async(workstepId, finishConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// rejectMessage is a free string in v2; v3 takes a configuration string in the same slot.
        /// </summary>
        public string RejectWorkstep_v2(string workstepId, string rejectMessage, string transactionInformation) {
            return base.Channel.RejectWorkstep_v2(workstepId, rejectMessage, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> RejectWorkstep_v2Async(string workstepId, string rejectMessage, string transactionInformation) {
            return base.Channel.RejectWorkstep_v2Async(workstepId, rejectMessage, transactionInformation);
        }
        
        /// <summary>
        /// rejectConfiguration is forwarded in place of the v2 message.
        /// </summary>
        public string RejectWorkstep_v3(string workstepId, string rejectConfiguration, string transactionInformation) {
            return base.Channel.RejectWorkstep_v3(workstepId, rejectConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> RejectWorkstep_v3Async(string workstepId, string rejectConfiguration, string transactionInformation) {
            return base.Channel.RejectWorkstep_v3Async(workstepId, rejectConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// docRefNumber is an int, so it cannot be left empty; 0 is sent as 0.
        /// </summary>
        public string GetDocumentContent_v3(string workstepId, int docRefNumber, string transactionInformation) {
            return base.Channel.GetDocumentContent_v3(workstepId, docRefNumber, transactionInformation);
        }
        
        /// <summary>
        /// Async twin with the int in the same position.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetDocumentContent_v3Async(string workstepId, int docRefNumber, string transactionInformation) {
            return base.Channel.GetDocumentContent_v3Async(workstepId, docRefNumber, transactionInformation);
        }
        
        /// <summary>
        /// Same argument shape as GetDocumentContent_v3.
        /// </summary>
        public string GetDocumentContentInformation_v3(string workstepId, int docRefNumber, string transactionInformation) {
            return base.Channel.GetDocumentContentInformation_v3(workstepId, docRefNumber, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetDocumentContentInformation_v3Async(string workstepId, int docRefNumber, string transactionInformation) {
            return base.Channel.GetDocumentContentInformation_v3Async(workstepId, docRefNumber, transactionInformation);
        }
        
        /// <summary>
        /// The v3 flattened content call adds a configuration string before transactionInformation.
        /// </summary>
        public string GetFlattenedDocumentContent_v3(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentContent_v3(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFlattenedDocumentContent_v3Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentContent_v3Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Same shape as the v3 flattened content call but a different operation.
        /// </summary>
        public string GetFlattenedDocumentInformation_v3(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentInformation_v3(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFlattenedDocumentInformation_v3Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.GetFlattenedDocumentInformation_v3Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards workstepId and transactionInformation only.
        /// </summary>
        public string RetrieveWorkstepModifications_v2(string workstepId, string transactionInformation) {
            return base.Channel.RetrieveWorkstepModifications_v2(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> RetrieveWorkstepModifications_v2Async(string workstepId, string transactionInformation) {
            return base.Channel.RetrieveWorkstepModifications_v2Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// v3 adds workstepId in front of fileId compared with GetFileWithId_v2.
        /// </summary>
        public string GetFileWithId_v3(string workstepId, string fileId, string transactionInformation) {
            return base.Channel.GetFileWithId_v3(workstepId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileWithId_v3Async(string workstepId, string fileId, string transactionInformation) {
            return base.Channel.GetFileWithId_v3Async(workstepId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// v4 inserts customizationId between workstepId and fileId; all four are strings, so a
        /// swapped order still compiles.
        /// </summary>
        public string GetFileWithId_v4(string workstepId, string customizationId, string fileId, string transactionInformation) {
            return base.Channel.GetFileWithId_v4(workstepId, customizationId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin with the same order.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileWithId_v4Async(string workstepId, string customizationId, string fileId, string transactionInformation) {
            return base.Channel.GetFileWithId_v4Async(workstepId, customizationId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// v3 prefixes workstepId to the v2 upload start arguments; documentSize stays a long.
        /// </summary>
        public string StartDocumentUpload_v3(string workstepId, string fileName, int timeToLive, long documentSize, string transactionInformation) {
            return base.Channel.StartDocumentUpload_v3(workstepId, fileName, timeToLive, documentSize, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> StartDocumentUpload_v3Async(string workstepId, string fileName, int timeToLive, long documentSize, string transactionInformation) {
            return base.Channel.StartDocumentUpload_v3Async(workstepId, fileName, timeToLive, documentSize, transactionInformation);
        }
        
        /// <summary>
        /// v4 adds customizationId after workstepId.
        /// </summary>
        public string StartDocumentUpload_v4(string workstepId, string customizationId, string fileName, int timeToLive, long documentSize, string transactionInformation) {
            return base.Channel.StartDocumentUpload_v4(workstepId, customizationId, fileName, timeToLive, documentSize, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> StartDocumentUpload_v4Async(string workstepId, string customizationId, string fileName, int timeToLive, long documentSize, string transactionInformation) {
            return base.Channel.StartDocumentUpload_v4Async(workstepId, customizationId, fileName, timeToLive, documentSize, transactionInformation);
        }
        
        /// <summary>
        /// Hidden interface method for the v4 chunk upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocumentChunk_v4Response ProcessWorkstepControllerSoap.UploadDocumentChunk_v4(UploadDocumentChunk_v4Request request) {
            return base.Channel.UploadDocumentChunk_v4(request);
        }
        
        /// <summary>
        /// Chunk upload tied to a workstep as well as a fileId; offset is forwarded without a range
        /// check.
        /// </summary>
        public string UploadDocumentChunk_v4(string workstepId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            UploadDocumentChunk_v4Request inValue = new UploadDocumentChunk_v4Request();
            inValue.workstepId = workstepId;
            inValue.fileId = fileId;
            // A long offset is always serialized, including 0 for the first chunk.
            inValue.offset = offset;
            inValue.chunk = chunk;
            inValue.transactionInformation = transactionInformation;
            // Faults throw here.
            UploadDocumentChunk_v4Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v4(inValue);
            // Returns the v4 chunk result string.
            return retVal.UploadDocumentChunk_v4Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocumentChunk_v4Response> ProcessWorkstepControllerSoap.UploadDocumentChunk_v4Async(UploadDocumentChunk_v4Request request) {
            return base.Channel.UploadDocumentChunk_v4Async(request);
        }
        
        /// <summary>
        /// Async form returning the v4 chunk response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocumentChunk_v4Response> UploadDocumentChunk_v4Async(string workstepId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            UploadDocumentChunk_v4Request inValue = new UploadDocumentChunk_v4Request();
            inValue.workstepId = workstepId;
            inValue.fileId = fileId;
            inValue.offset = offset;
            inValue.chunk = chunk;
            inValue.transactionInformation = transactionInformation;
            // Sends through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v4Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocumentChunk_v5Response ProcessWorkstepControllerSoap.UploadDocumentChunk_v5(UploadDocumentChunk_v5Request request) {
            return base.Channel.UploadDocumentChunk_v5(request);
        }
        
        /// <summary>
        /// Adds customizationId after workstepId; six arguments, five of them strings or bytes that
        /// could be passed in the wrong order without a compile error.
        /// </summary>
        public string UploadDocumentChunk_v5(string workstepId, string customizationId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            UploadDocumentChunk_v5Request inValue = new UploadDocumentChunk_v5Request();
            inValue.workstepId = workstepId;
            inValue.customizationId = customizationId;
            inValue.fileId = fileId;
            inValue.offset = offset;
            // The chunk array reference is stored unchanged.
            inValue.chunk = chunk;
            inValue.transactionInformation = transactionInformation;
            // A fault from the service throws here.
            UploadDocumentChunk_v5Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v5(inValue);
            // Returns the v5 chunk result string.
            return retVal.UploadDocumentChunk_v5Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocumentChunk_v5Response> ProcessWorkstepControllerSoap.UploadDocumentChunk_v5Async(UploadDocumentChunk_v5Request request) {
            return base.Channel.UploadDocumentChunk_v5Async(request);
        }
        
        /// <summary>
        /// Async form yielding the v5 chunk response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocumentChunk_v5Response> UploadDocumentChunk_v5Async(string workstepId, string customizationId, string fileId, long offset, byte[] chunk, string transactionInformation) {
            UploadDocumentChunk_v5Request inValue = new UploadDocumentChunk_v5Request();
            inValue.workstepId = workstepId;
            inValue.customizationId = customizationId;
            inValue.fileId = fileId;
            inValue.offset = offset;
            inValue.chunk = chunk;
            inValue.transactionInformation = transactionInformation;
            // Reaches the hidden method through the interface.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocumentChunk_v5Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v3 upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocument_v3Response ProcessWorkstepControllerSoap.UploadDocument_v3(UploadDocument_v3Request request) {
            return base.Channel.UploadDocument_v3(request);
        }
        
        /// <summary>
        /// Single-message upload bound to a workstep; the full document travels base64-encoded in
        /// one body.
        /// </summary>
        public string UploadDocument_v3(string workstepId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            UploadDocument_v3Request inValue = new UploadDocument_v3Request();
            inValue.workstepId = workstepId;
            inValue.document = document;
            inValue.fileName = fileName;
            // -1 omits timeToLive from the message.
            inValue.timeToLive = timeToLive;
            inValue.transactionInformation = transactionInformation;
            // Throws on a fault.
            UploadDocument_v3Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v3(inValue);
            // Returns the v3 upload result.
            return retVal.UploadDocument_v3Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocument_v3Response> ProcessWorkstepControllerSoap.UploadDocument_v3Async(UploadDocument_v3Request request) {
            return base.Channel.UploadDocument_v3Async(request);
        }
        
        /// <summary>
        /// Async v3 upload; the task yields the response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocument_v3Response> UploadDocument_v3Async(string workstepId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            UploadDocument_v3Request inValue = new UploadDocument_v3Request();
            inValue.workstepId = workstepId;
            inValue.document = document;
            inValue.fileName = fileName;
            inValue.timeToLive = timeToLive;
            inValue.transactionInformation = transactionInformation;
            // Sends through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v3Async(inValue);
        }
        
        /// <summary>
        /// Hidden interface method for the v4 upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDocument_v4Response ProcessWorkstepControllerSoap.UploadDocument_v4(UploadDocument_v4Request request) {
            return base.Channel.UploadDocument_v4(request);
        }
        
        /// <summary>
        /// Adds customizationId to the v3 upload arguments.
        /// </summary>
        public string UploadDocument_v4(string workstepId, string customizationId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            UploadDocument_v4Request inValue = new UploadDocument_v4Request();
            inValue.workstepId = workstepId;
            inValue.customizationId = customizationId;
            inValue.document = document;
            inValue.fileName = fileName;
            // The same -1 rule applies to timeToLive.
            inValue.timeToLive = timeToLive;
            inValue.transactionInformation = transactionInformation;
            // A fault throws here.
            UploadDocument_v4Response retVal = ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v4(inValue);
            // Returns the v4 upload result.
            return retVal.UploadDocument_v4Result;
        }
        
        /// <summary>
        /// Returns the channel's task.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadDocument_v4Response> ProcessWorkstepControllerSoap.UploadDocument_v4Async(UploadDocument_v4Request request) {
            return base.Channel.UploadDocument_v4Async(request);
        }
        
        /// <summary>
        /// Async v4 upload returning the response object.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadDocument_v4Response> UploadDocument_v4Async(string workstepId, string customizationId, byte[] document, string fileName, int timeToLive, string transactionInformation) {
            UploadDocument_v4Request inValue = new UploadDocument_v4Request();
            inValue.workstepId = workstepId;
            inValue.customizationId = customizationId;
            inValue.document = document;
            inValue.fileName = fileName;
            inValue.timeToLive = timeToLive;
            inValue.transactionInformation = transactionInformation;
            // Goes through the interface cast.
            return ((ProcessWorkstepControllerSoap)(this)).UploadDocument_v4Async(inValue);
        }
        
        /// <summary>
        /// Ranged read bound to a workstep; startIdx and length are longs forwarded without checks.
        /// </summary>
        public string GetFileWithIdChunk_v3(string workstepId, string fileId, long startIdx, long length, string transactionInformation) {
            return base.Channel.GetFileWithIdChunk_v3(workstepId, fileId, startIdx, length, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileWithIdChunk_v3Async(string workstepId, string fileId, long startIdx, long length, string transactionInformation) {
            return base.Channel.GetFileWithIdChunk_v3Async(workstepId, fileId, startIdx, length, transactionInformation);
        }
        
        /// <summary>
        /// Adds customizationId to the v3 ranged read.
        /// </summary>
        public string GetFileWithIdChunk_v4(string workstepId, string customizationId, string fileId, long startIdx, long length, string transactionInformation) {
            return base.Channel.GetFileWithIdChunk_v4(workstepId, customizationId, fileId, startIdx, length, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileWithIdChunk_v4Async(string workstepId, string customizationId, string fileId, long startIdx, long length, string transactionInformation) {
            return base.Channel.GetFileWithIdChunk_v4Async(workstepId, customizationId, fileId, startIdx, length, transactionInformation);
        }
        
        /// <summary>
        /// v4 file information takes customizationId between workstepId and fileId.
        /// </summary>
        public string GetFileInformation_v4(string workstepId, string customizationId, string fileId, string transactionInformation) {
            return base.Channel.GetFileInformation_v4(workstepId, customizationId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileInformation_v4Async(string workstepId, string customizationId, string fileId, string transactionInformation) {
            return base.Channel.GetFileInformation_v4Async(workstepId, customizationId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// v3 file information sits after v4 in this class but takes fewer arguments: workstepId
        /// and fileId.
        /// </summary>
        public string GetFileInformation_v3(string workstepId, string fileId, string transactionInformation) {
            return base.Channel.GetFileInformation_v3(workstepId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFileInformation_v3Async(string workstepId, string fileId, string transactionInformation) {
            return base.Channel.GetFileInformation_v3Async(workstepId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// Asks about a file by fileId alone.
        /// </summary>
        public string IsPasswordRequired_v2(string fileId, string transactionInformation) {
            return base.Channel.IsPasswordRequired_v2(fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> IsPasswordRequired_v2Async(string fileId, string transactionInformation) {
            return base.Channel.IsPasswordRequired_v2Async(fileId, transactionInformation);
        }
        
        /// <summary>
        /// v3 puts customizationId first, before fileId.
        /// </summary>
        public string IsPasswordRequired_v3(string customizationId, string fileId, string transactionInformation) {
            return base.Channel.IsPasswordRequired_v3(customizationId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> IsPasswordRequired_v3Async(string customizationId, string fileId, string transactionInformation) {
            return base.Channel.IsPasswordRequired_v3Async(customizationId, fileId, transactionInformation);
        }
        
        /// <summary>
        /// The password is forwarded as a string argument with fileId and transactionInformation,
        /// unchanged.
        /// </summary>
        public string SetPassword_v2(string fileId, string password, string transactionInformation) {
            return base.Channel.SetPassword_v2(fileId, password, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SetPassword_v2Async(string fileId, string password, string transactionInformation) {
            return base.Channel.SetPassword_v2Async(fileId, password, transactionInformation);
        }
        
        /// <summary>
        /// v3 adds customizationId in front.
        /// </summary>
        public string SetPassword_v3(string customizationId, string fileId, string password, string transactionInformation) {
            return base.Channel.SetPassword_v3(customizationId, fileId, password, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SetPassword_v3Async(string customizationId, string fileId, string password, string transactionInformation) {
            return base.Channel.SetPassword_v3Async(customizationId, fileId, password, transactionInformation);
        }
        
        /// <summary>
        /// Takes an array of document ids where v2 took one id; the array is forwarded as given.
        /// </summary>
        public string CreateAdhocWorkstep_v3(string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation) {
            return base.Channel.CreateAdhocWorkstep_v3(documentIds, createAdhocWorkstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CreateAdhocWorkstep_v3Async(string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation) {
            return base.Channel.CreateAdhocWorkstep_v3Async(documentIds, createAdhocWorkstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// v4 puts customizationId before the id array.
        /// </summary>
        public string CreateAdhocWorkstep_v4(string customizationId, string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation) {
            return base.Channel.CreateAdhocWorkstep_v4(customizationId, documentIds, createAdhocWorkstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CreateAdhocWorkstep_v4Async(string customizationId, string[] documentIds, string createAdhocWorkstepConfiguration, string transactionInformation) {
            return base.Channel.CreateAdhocWorkstep_v4Async(customizationId, documentIds, createAdhocWorkstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards an email string and transactionInformation.
        /// </summary>
        public string GetLicenseDetailsForUser_v1(string email, string transactionInformation) {
            return base.Channel.GetLicenseDetailsForUser_v1(email, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetLicenseDetailsForUser_v1Async(string email, string transactionInformation) {
            return base.Channel.GetLicenseDetailsForUser_v1Async(email, transactionInformation);
        }
        
        /// <summary>
        /// v2 adds customizationId before email.
        /// </summary>
        public string GetLicenseDetailsForUser_v2(string customizationId, string email, string transactionInformation) {
            return base.Channel.GetLicenseDetailsForUser_v2(customizationId, email, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetLicenseDetailsForUser_v2Async(string customizationId, string email, string transactionInformation) {
            return base.Channel.GetLicenseDetailsForUser_v2Async(customizationId, email, transactionInformation);
        }
        
        /// <summary>
        /// The state change is described entirely by the configuration string.
        /// </summary>
        public string UpdateLicenseActiveState_v1(string updateLicenseActiveStateConfiguration, string transactionInformation) {
            return base.Channel.UpdateLicenseActiveState_v1(updateLicenseActiveStateConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> UpdateLicenseActiveState_v1Async(string updateLicenseActiveStateConfiguration, string transactionInformation) {
            return base.Channel.UpdateLicenseActiveState_v1Async(updateLicenseActiveStateConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// v2 puts customizationId first.
        /// </summary>
        public string UpdateLicenseActiveState_v2(string customizationId, string updateLicenseActiveStateConfiguration, string transactionInformation) {
            return base.Channel.UpdateLicenseActiveState_v2(customizationId, updateLicenseActiveStateConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> UpdateLicenseActiveState_v2Async(string customizationId, string updateLicenseActiveStateConfiguration, string transactionInformation) {
            return base.Channel.UpdateLicenseActiveState_v2Async(customizationId, updateLicenseActiveStateConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Takes only transactionInformation.
        /// </summary>
        public string GetClientLicenseInformation_v1(string transactionInformation) {
            return base.Channel.GetClientLicenseInformation_v1(transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetClientLicenseInformation_v1Async(string transactionInformation) {
            return base.Channel.GetClientLicenseInformation_v1Async(transactionInformation);
        }
        
        /// <summary>
        /// v2 adds customizationId before transactionInformation.
        /// </summary>
        public string GetClientLicenseInformation_v2(string customizationId, string transactionInformation) {
            return base.Channel.GetClientLicenseInformation_v2(customizationId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetClientLicenseInformation_v2Async(string customizationId, string transactionInformation) {
            return base.Channel.GetClientLicenseInformation_v2Async(customizationId, transactionInformation);
        }
        
        /// <summary>
        /// Here transactionInformation comes before connectionId, the reverse of most calls, which
        /// put transactionInformation last; both are strings, so a swap is not caught by the
        /// compiler.
        /// </summary>
        public string GetClientLicenseInformationForDeviceDriver_v1(string transactionInformation, string connectionId) {
            return base.Channel.GetClientLicenseInformationForDeviceDriver_v1(transactionInformation, connectionId);
        }
        
        /// <summary>
        /// Async twin with the same unusual order.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetClientLicenseInformationForDeviceDriver_v1Async(string transactionInformation, string connectionId) {
            return base.Channel.GetClientLicenseInformationForDeviceDriver_v1Async(transactionInformation, connectionId);
        }
        
        /// <summary>
        /// customizationId first, then transactionInformation, then connectionId.
        /// </summary>
        public string GetClientLicenseInformationForDeviceDriver_v2(string customizationId, string transactionInformation, string connectionId) {
            return base.Channel.GetClientLicenseInformationForDeviceDriver_v2(customizationId, transactionInformation, connectionId);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetClientLicenseInformationForDeviceDriver_v2Async(string customizationId, string transactionInformation, string connectionId) {
            return base.Channel.GetClientLicenseInformationForDeviceDriver_v2Async(customizationId, transactionInformation, connectionId);
        }
        
        /// <summary>
        /// v1 takes a single documentId.
        /// </summary>
        public string CreateWorkstepAdobe_v1(string documentId, string workstepConfiguration, string transactionInformation) {
            return base.Channel.CreateWorkstepAdobe_v1(documentId, workstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CreateWorkstepAdobe_v1Async(string documentId, string workstepConfiguration, string transactionInformation) {
            return base.Channel.CreateWorkstepAdobe_v1Async(documentId, workstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// v2 takes an array of document ids.
        /// </summary>
        public string CreateWorkstepAdobe_v2(string[] documentIds, string workstepConfiguration, string transactionInformation) {
            return base.Channel.CreateWorkstepAdobe_v2(documentIds, workstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CreateWorkstepAdobe_v2Async(string[] documentIds, string workstepConfiguration, string transactionInformation) {
            return base.Channel.CreateWorkstepAdobe_v2Async(documentIds, workstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// v3 adds customizationId before the array.
        /// </summary>
        public string CreateWorkstepAdobe_v3(string customizationId, string[] documentIds, string workstepConfiguration, string transactionInformation) {
            return base.Channel.CreateWorkstepAdobe_v3(customizationId, documentIds, workstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CreateWorkstepAdobe_v3Async(string customizationId, string[] documentIds, string workstepConfiguration, string transactionInformation) {
            return base.Channel.CreateWorkstepAdobe_v3Async(customizationId, documentIds, workstepConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards workstepId and transactionInformation.
        /// </summary>
        public string GetOriginalWorkstepConfiguration_v1(string workstepId, string transactionInformation) {
            return base.Channel.GetOriginalWorkstepConfiguration_v1(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetOriginalWorkstepConfiguration_v1Async(string workstepId, string transactionInformation) {
            return base.Channel.GetOriginalWorkstepConfiguration_v1Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// rotationConfiguration is passed through unchanged.
        /// </summary>
        public string RotateWorkstepDocumentPages_v1(string workstepId, string rotationConfiguration, string transactionInformation) {
            return base.Channel.RotateWorkstepDocumentPages_v1(workstepId, rotationConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> RotateWorkstepDocumentPages_v1Async(string workstepId, string rotationConfiguration, string transactionInformation) {
            return base.Channel.RotateWorkstepDocumentPages_v1Async(workstepId, rotationConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// The only operation here that takes no arguments.
        /// </summary>
        public string GetServerInformation_v1() {
            return base.Channel.GetServerInformation_v1();
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetServerInformation_v1Async() {
            return base.Channel.GetServerInformation_v1Async();
        }
        
        /// <summary>
        /// v2 takes only customizationId.
        /// </summary>
        public string GetServerInformation_v2(string customizationId) {
            return base.Channel.GetServerInformation_v2(customizationId);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetServerInformation_v2Async(string customizationId) {
            return base.Channel.GetServerInformation_v2Async(customizationId);
        }
        
        /// <summary>
        /// Forwards workstepId, configuration and transactionInformation.
        /// </summary>
        public string GetFlattenedWorkstepDocuments_v1(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.GetFlattenedWorkstepDocuments_v1(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetFlattenedWorkstepDocuments_v1Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.GetFlattenedWorkstepDocuments_v1Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// provider and code are forwarded as strings between workstepId and
        /// transactionInformation.
        /// </summary>
        public string AuthenticateForWorkstep_v1(string workstepId, string provider, string code, string transactionInformation) {
            return base.Channel.AuthenticateForWorkstep_v1(workstepId, provider, code, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AuthenticateForWorkstep_v1Async(string workstepId, string provider, string code, string transactionInformation) {
            return base.Channel.AuthenticateForWorkstep_v1Async(workstepId, provider, code, transactionInformation);
        }
        
        /// <summary>
        /// Takes workstepId and transactionInformation only; the decline call below adds a reason.
        /// </summary>
        public string AcceptWorkstepAgreement_v1(string workstepId, string transactionInformation) {
            return base.Channel.AcceptWorkstepAgreement_v1(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AcceptWorkstepAgreement_v1Async(string workstepId, string transactionInformation) {
            return base.Channel.AcceptWorkstepAgreement_v1Async(workstepId, transactionInformation);
        }
        
        /// <summary>
        /// reason goes in second position.
        /// </summary>
        public string DeclineWorkstepAgreement_v1(string workstepId, string reason, string transactionInformation) {
            return base.Channel.DeclineWorkstepAgreement_v1(workstepId, reason, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> DeclineWorkstepAgreement_v1Async(string workstepId, string reason, string transactionInformation) {
            return base.Channel.DeclineWorkstepAgreement_v1Async(workstepId, reason, transactionInformation);
        }
        
        /// <summary>
        /// The third parameter is named transactionId here, not transactionInformation, but it
        /// takes the same last slot and is forwarded the same way.
        /// </summary>
        public string UpdateAuthenticationMethod_v1(string workstepId, string configuration, string transactionId) {
            return base.Channel.UpdateAuthenticationMethod_v1(workstepId, configuration, transactionId);
        }
        
        /// <summary>
        /// Async twin with the transactionId name.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> UpdateAuthenticationMethod_v1Async(string workstepId, string configuration, string transactionId) {
            return base.Channel.UpdateAuthenticationMethod_v1Async(workstepId, configuration, transactionId);
        }
        
        /// <summary>
        /// v1 takes a generic configuration string; v2 below names it
        /// prepareSendTransactionCodeConfiguration.
        /// </summary>
        public string SendTransactionCode_v1(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.SendTransactionCode_v1(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SendTransactionCode_v1Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.SendTransactionCode_v1Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Same shape as SendTransactionCode_v1 but a separate operation.
        /// </summary>
        public string CancelTransactionCode_v1(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.CancelTransactionCode_v1(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> CancelTransactionCode_v1Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.CancelTransactionCode_v1Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Takes a documentId to attach to an existing workstep, forwarded as given.
        /// </summary>
        public string AppendFileToWorkstep_v1(string workstepId, string documentId, string transactionInformation) {
            return base.Channel.AppendFileToWorkstep_v1(workstepId, documentId, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AppendFileToWorkstep_v1Async(string workstepId, string documentId, string transactionInformation) {
            return base.Channel.AppendFileToWorkstep_v1Async(workstepId, documentId, transactionInformation);
        }
        
        /// <summary>
        /// configuration is forwarded unchanged.
        /// </summary>
        public string AppendTasksToWorkstep_v1(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.AppendTasksToWorkstep_v1(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AppendTasksToWorkstep_v1Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.AppendTasksToWorkstep_v1Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards workstepId, configuration and transactionInformation.
        /// </summary>
        public string SetOptionalDocumentState_v1(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.SetOptionalDocumentState_v1(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SetOptionalDocumentState_v1Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.SetOptionalDocumentState_v1Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Same three-string shape as the calls above.
        /// </summary>
        public string ColorizeWorkstepFormFields_v1(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.ColorizeWorkstepFormFields_v1(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ColorizeWorkstepFormFields_v1Async(string workstepId, string configuration, string transactionInformation) {
            return base.Channel.ColorizeWorkstepFormFields_v1Async(workstepId, configuration, transactionInformation);
        }
        
        /// <summary>
        /// auditTrailEvent is a string the client does not build or check.
        /// </summary>
        public string AppendEventToAuditTrail_v1(string workstepId, string auditTrailEvent, string transactionInformation) {
            return base.Channel.AppendEventToAuditTrail_v1(workstepId, auditTrailEvent, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AppendEventToAuditTrail_v1Async(string workstepId, string auditTrailEvent, string transactionInformation) {
            return base.Channel.AppendEventToAuditTrail_v1Async(workstepId, auditTrailEvent, transactionInformation);
        }
        
        /// <summary>
        /// getAuditTrailConfiguration is forwarded unchanged.
        /// </summary>
        public string GetAuditTrailWithId_v1(string workstepId, string getAuditTrailConfiguration, string transactionInformation) {
            return base.Channel.GetAuditTrailWithId_v1(workstepId, getAuditTrailConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetAuditTrailWithId_v1Async(string workstepId, string getAuditTrailConfiguration, string transactionInformation) {
            return base.Channel.GetAuditTrailWithId_v1Async(workstepId, getAuditTrailConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Four strings: workstepId, provider, prepareAuthenticationInformation and
        /// transactionInformation, in that order.
        /// </summary>
        public string PrepareAuthentication_v1(string workstepId, string provider, string prepareAuthenticationInformation, string transactionInformation) {
            return base.Channel.PrepareAuthentication_v1(workstepId, provider, prepareAuthenticationInformation, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> PrepareAuthentication_v1Async(string workstepId, string provider, string prepareAuthenticationInformation, string transactionInformation) {
            return base.Channel.PrepareAuthentication_v1Async(workstepId, provider, prepareAuthenticationInformation, transactionInformation);
        }
        
        /// <summary>
        /// v2 of the send call; its configuration parameter is named
        /// prepareSendTransactionCodeConfiguration.
        /// </summary>
        public string SendTransactionCode_v2(string workstepId, string prepareSendTransactionCodeConfiguration, string transactionInformation) {
            return base.Channel.SendTransactionCode_v2(workstepId, prepareSendTransactionCodeConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SendTransactionCode_v2Async(string workstepId, string prepareSendTransactionCodeConfiguration, string transactionInformation) {
            return base.Channel.SendTransactionCode_v2Async(workstepId, prepareSendTransactionCodeConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards the confirm configuration unchanged; the client keeps no state from a previous
        /// send call.
        /// </summary>
        public string ConfirmTransactionCode_v1(string workstepId, string confirmTransactionCodeConfiguration, string transactionInformation) {
            return base.Channel.ConfirmTransactionCode_v1(workstepId, confirmTransactionCodeConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ConfirmTransactionCode_v1Async(string workstepId, string confirmTransactionCodeConfiguration, string transactionInformation) {
            return base.Channel.ConfirmTransactionCode_v1Async(workstepId, confirmTransactionCodeConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards the request configuration string.
        /// </summary>
        public string RequestInformationForSendTransactionCode_v1(string workstepId, string requestInformationForSendTransactionCodeConfiguration, string transactionInformation) {
            return base.Channel.RequestInformationForSendTransactionCode_v1(workstepId, requestInformationForSendTransactionCodeConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> RequestInformationForSendTransactionCode_v1Async(string workstepId, string requestInformationForSendTransactionCodeConfiguration, string transactionInformation) {
            return base.Channel.RequestInformationForSendTransactionCode_v1Async(workstepId, requestInformationForSendTransactionCodeConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// predefinedTypewriterAnnotationInformation is passed through as is.
        /// </summary>
        public string AddPredefinedTypewriterAnnotations_v1(string workstepId, string predefinedTypewriterAnnotationInformation, string transactionInformation) {
            return base.Channel.AddPredefinedTypewriterAnnotations_v1(workstepId, predefinedTypewriterAnnotationInformation, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> AddPredefinedTypewriterAnnotations_v1Async(string workstepId, string predefinedTypewriterAnnotationInformation, string transactionInformation) {
            return base.Channel.AddPredefinedTypewriterAnnotations_v1Async(workstepId, predefinedTypewriterAnnotationInformation, transactionInformation);
        }
        
        /// <summary>
        /// Forwards preparePayloadConfiguration; the client does not link this call to
        /// ExtendPayload_v1.
        /// </summary>
        public string PreparePayload_v1(string workstepId, string preparePayloadConfiguration, string transactionInformation) {
            return base.Channel.PreparePayload_v1(workstepId, preparePayloadConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> PreparePayload_v1Async(string workstepId, string preparePayloadConfiguration, string transactionInformation) {
            return base.Channel.PreparePayload_v1Async(workstepId, preparePayloadConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards extendPayloadConfiguration unchanged.
        /// </summary>
        public string ExtendPayload_v1(string workstepId, string extendPayloadConfiguration, string transactionInformation) {
            return base.Channel.ExtendPayload_v1(workstepId, extendPayloadConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ExtendPayload_v1Async(string workstepId, string extendPayloadConfiguration, string transactionInformation) {
            return base.Channel.ExtendPayload_v1Async(workstepId, extendPayloadConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Takes workstepId, signingConfiguration and transactionInformation, the same shape as the
        /// finish call below; the client keeps no state between the two.
        /// </summary>
        public string StartExternalSigningProcess_v1(string workstepId, string signingConfiguration, string transactionInformation) {
            return base.Channel.StartExternalSigningProcess_v1(workstepId, signingConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> StartExternalSigningProcess_v1Async(string workstepId, string signingConfiguration, string transactionInformation) {
            return base.Channel.StartExternalSigningProcess_v1Async(workstepId, signingConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Forwards the same three strings as the start call.
        /// </summary>
        public string FinishExternalSigningProcess_v1(string workstepId, string signingConfiguration, string transactionInformation) {
            return base.Channel.FinishExternalSigningProcess_v1(workstepId, signingConfiguration, transactionInformation);
        }
        
        /// <summary>
        /// Async twin and the last operation of the client; like the others, it returns the
        /// channel's task without awaiting it.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> FinishExternalSigningProcess_v1Async(string workstepId, string signingConfiguration, string transactionInformation) {
            return base.Channel.FinishExternalSigningProcess_v1Async(workstepId, signingConfiguration, transactionInformation);
        }
    }
}
