using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes.eSignature
{
    /// <summary>
    /// Immutable: both values are set only through the constructor and have no setters.
    /// </summary>
    public class ESignatureTransactionSubmitter
    {
        [JsonProperty("roleName")]
        public string RoleName { get; }

        [JsonProperty("userID")]
        public long UserID { get; }

        /// <summary>
        /// Newtonsoft can deserialize through this constructor by matching parameter names to
        /// property names, since there are no setters.
        /// </summary>
        public ESignatureTransactionSubmitter(string roleName, long userId)
        {
            RoleName = roleName;
            UserID = userId;
        }
    }
    /// <summary>
    /// Shared wire shape for a signing transaction; the JSON names here must stay stable for every
    /// consumer.
    /// </summary>
    public class ESignatureTransaction
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("transactionIdentifier")]
        public string TransactionIdentifier { get; set; }

        [JsonProperty("status")]
        public ESignatureTransactionStatusEnum Status { get; set; }

        [JsonProperty("externalType")]
        public ESignatureProviderTypeEnum ExternalType { get; set; }

        /// <summary>
        /// Both timestamps go through DateUtcConverter so values are exchanged as UTC.
        /// </summary>
        [JsonProperty("created")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime Created { get; set; }

        [JsonProperty("lastUpdated")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime LastUpdated { get; set; }

        [JsonProperty("submitter")]
        public ESignatureTransactionSubmitter Submitter { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Nullable, so an omitted or null "accountID" deserializes without error.
        /// </summary>
        [JsonProperty("accountID")]
        public int? AccountID { get; set; }

        /// <summary>
        /// Documents for a regular transaction; TemplateDocumentsSet holds the template-side
        /// counterparts.
        /// </summary>
        [JsonProperty("documentsSet")]
        public List<ESignatureNodeAssociation> DocumentsSet { get; set; }

        [JsonProperty("templateDocumentsSet")]
        public List<ESignatureNodeAssociation> TemplateDocumentsSet { get; set; }

        /// <summary>
        /// The JSON key says "StoreType", but the value is the whole store configuration object.
        /// </summary>
        [JsonProperty("signedDocumentStoreType")]
        public ESignatureDocumentStoreConfiguration SignedDocumentStoreConfiguration { get; set; }

        [JsonProperty("auditTrail")]
        public Node AuditTrail { get; set; }

        [JsonProperty("auditTrailStoreType")]
        public ESignatureDocumentStoreConfiguration AuditTrailStoreConfiguration { get; set; }

        /// <summary>
        /// Signers and TemplateSigners follow the same split as DocumentsSet and
        /// TemplateDocumentsSet.
        /// </summary>
        [JsonProperty("signers")]
        public List<ESignatureSigner> Signers { get; set; }

        [JsonProperty("templateSigners")]
        public List<ESignatureSigner> TemplateSigners { get; set; }

        [JsonProperty("protectAuditTrailFromEditing")]
        public bool ProtectAuditTrailFromEditing { get; set; }

        [JsonProperty("protectAuditTrailFromDeletion")]
        public bool ProtectAuditTrailFromDeletion { get; set; }

        /// <summary>
        /// When true this transaction is a "template" and will be protected like user templates.
        /// </summary>
        [JsonProperty("isTemplate")]
        public bool IsTemplate { get; set; }

        /// <summary>
        /// Null when the transaction was not started from a template.
        /// </summary>
        [JsonProperty("templateId")]
        public long? TemplateId { get; set; }

        [JsonProperty("templateTransactionId")]
        public string TemplateTransactionId { get; set; }
    }

    /// <summary>
    /// Links one document across its template, exported and signed forms; any of the three may be
    /// null.
    /// </summary>
    public class ESignatureNodeAssociation
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("templateNode")]
        public Node TemplateNode { get; set; }

        /// <summary>
        /// When present this node has been generated using the docs_export endpoint to provide us with a digital "readonly" representation of the document.
        /// We can use this data for producing final documents and hashes.
        /// This property may be empty if this transaction was created and not used to a point where all documents have been exported.
        /// </summary>
        [JsonProperty("originalNode")]
        public Node OriginalNode { get; set; }

        /// <summary>
        /// When present this node is what the provider sent over as the final result.  Not always present.
        /// </summary>
        [JsonProperty("signedNode")]
        public Node SignedNode { get; set; }
    }

    public class ESignatureSigner
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("roleId")]
        public long? RoleId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Signing sequence position; ties and gaps are not checked here.
        /// </summary>
        [JsonProperty("order")]
        public int Order { get; set; }

        [JsonProperty("createGuest")]
        public bool CreateGuest { get; set; }

        [JsonProperty("authenticationType")]
        public ESignatureSignerAuthenticationTypeEnum AuthenticationType { get; set; }

        /// <summary>
        /// Carried only as a plain string; no format is enforced by this type.
        /// </summary>
        [JsonProperty("SSN")]
        public string SSN { get; set; }

        [JsonProperty("DOB")]
        public string DOB { get; set; }

        [JsonProperty("requireIntent")]
        public bool RequireIntent { get; set; }

        [JsonProperty("oneTimePasscodeMobileNumber")]
        public string OneTimePasscodeMobileNumber { get; set; }

        /// <summary>
        /// Only used when template definition is requested.
        /// </summary>
        [JsonProperty("roleName")]
        public string RoleName { get; set; }
    }

    /// <summary>
    /// Where and how a signed document or audit trail is written.
    /// </summary>
    public class ESignatureDocumentStoreConfiguration
    {
        [JsonProperty("storeType")]
        public StoreTypeEnum StoreType { get; set; }

        /// <summary>
        /// The property is Suffix, but its JSON key is "signedDocumentSuffix".
        /// </summary>
        [JsonProperty("signedDocumentSuffix")]
        public string Suffix { get; set; }

        [JsonProperty("parentNode")]
        public Node ParentNode { get; set; }
    }
}
