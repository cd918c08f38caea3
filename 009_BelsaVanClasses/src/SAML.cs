/*
 * Json.NET data shapes for SAML sign-on: an account's SamlConfiguration, export and import
 * wrappers around its configuration data, and a response-validation request with its result.
 * SamlResponseValidationResult holds ten separate SamlValidationResult checks. Its Success
 * property and GetWhatFailed method test the same ten checks in the same order and treat a missing
 * check as failed, so the two must change together. The export response is built through its
 * constructor, while the other types are filled through property setters.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    /// <summary>
    /// Holds the certificate, identity mapping, login URL and signature method, followed by the
    /// group and SCIM settings grouped in the regions below.
    /// </summary>
    public class SamlConfiguration
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("deleted")]
        public bool Deleted { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("issuer")]
        public string Issuer { get; set; }
        [JsonProperty("certificateData")]
        public string CertificateData { get; set; }
        [JsonProperty("certificateFileName")]
        public string CertificateFileName { get; set; }
        [JsonProperty("currentCertificateIssuer")]
        public string CurrentCertificateIssuer { get; set; }
        /// <summary>
        /// A non-nullable DateTime with no converter attribute, so an absent key leaves
        /// default(DateTime).
        /// </summary>
        [JsonProperty("currentCertificateExpirationDate")]
        public DateTime CurrentCertificateExpirationDate { get; set; }
        [JsonProperty("identityType")]
        public SamlIdentityTypeEnum IdentityType { get; set; }
        [JsonProperty("identityLocationType")]
        public SamlIdentityLocationTypeEnum IdentityLocationType { get; set; }
        [JsonProperty("attributeName")]
        public string AttributeName { get; set; }
        [JsonProperty("loginUrl")]
        public string LoginUrl { get; set; }
        [JsonProperty("signatureMethodType")]
        public SamlSignatureMethodTypeEnum SignatureMethodType { get; set; }

        #region Add User To Groups
        [JsonProperty("entityID")]
        public string EntityID { get; set; }
        [JsonProperty("createNewUsers")]
        public bool CreateNewUsers { get; set; }
        [JsonProperty("groupsAttributeName")]
        public string GroupsAttributeName { get; set; }
        /// <summary>
        /// Nullable long, so a configuration can have no default group; the neighbouring options
        /// are plain booleans that default to false.
        /// </summary>
        [JsonProperty("defaultGroupID")]
        public long? DefaultGroupID { get; set; }
        [JsonProperty("createNewGroups")]
        public bool CreateNewGroups { get; set; }
        [JsonProperty("deleteFromGroups")]
        public bool DeleteFromGroups { get; set; }
        #endregion

        #region SCIM
        [JsonProperty("samlEndpoint")]
        public string SamlEndpoint { get; set; }
        [JsonProperty("wantAuthnRequestsSigned")]
        public bool WantAuthnRequestsSigned { get; set; }

        [JsonProperty("includeGuestUsers")]
        public bool IncludeGuestUsers { get; set; }
        #endregion
    }

    public class SamlConfigurationExportResponse
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("configurationData")]
        public string ConfigurationData { get; set; }

        /// <summary>
        /// This is the only constructor and it takes both values; with no parameterless
        /// constructor, Json.NET calls this one and matches its parameters to JSON keys by name.
        /// </summary>
        public SamlConfigurationExportResponse(string fileName, string configurationData)
        {
            FileName = fileName;
            ConfigurationData = configurationData;
        }
    }

    /// <summary>
    /// Carries configuration text with a name and an account id; the export shape instead pairs the
    /// text with a file name.
    /// </summary>
    public class SamlConfigurationImportRequest
    {
        [JsonProperty("accountId")]
        public int AccountID { get; set; }
        [JsonProperty("configurationData")]
        public string ConfigurationData { get; set; }
        [JsonProperty("configurationName")]
        public string ConfigurationName { get; set; }
    }

    /// <summary>
    /// Carries the raw SamlResponse string that a SamlResponseValidationResult reports on.
    /// </summary>
    public class SamlResponseValidationRequest
    {
        [JsonProperty("samlResponse")]
        public string SamlResponse { get; set; }
    }

    /// <summary>
    /// Each of the ten properties is a separate SamlValidationResult with its own flag and
    /// messages, and any of them may be null.
    /// </summary>
    public class SamlResponseValidationResult
    {
        [JsonProperty("responseIsValidBase64EncodedXml")]
        public SamlValidationResult ResponseIsValidBase64EncodedXml { get; set; }
        [JsonProperty("responseXmlIsValidSamlResponse")]
        public SamlValidationResult ResponseXmlIsValidSamlResponse { get; set; }
        [JsonProperty("assertionIsProvidedValidationResult")]
        public SamlValidationResult AssertionIsProvidedValidationResult { get; set; }
        [JsonProperty("statusValidationResult")]
        public SamlValidationResult StatusValidationResult { get; set; }

        [JsonProperty("issuerValidationResult")]
        public SamlValidationResult IssuerValidationResult { get; set; }
        [JsonProperty("authnStatementValidationResult")]
        public SamlValidationResult AuthnStatementValidationResult { get; set; }

        [JsonProperty("subjectConfirmationValidationResult")]
        public SamlValidationResult SubjectConfirmationValidationResult { get; set; }

        [JsonProperty("conditionsValidationResult")]
        public SamlValidationResult ConditionsValidationResult { get; set; }

        [JsonProperty("signatureValidationResult")]
        public SamlValidationResult SignatureValidationResult { get; set; }

        [JsonProperty("identityValidationResult")]
        public SamlValidationResult IdentityValidationResult { get; set; }

        [JsonProperty("success")]
        public bool Success
        {
            get
            {
                // True only when all ten checks are present and succeeded, because `?.Success ==
                // true` turns a null check into false. Example: nine passing checks with
                // SignatureValidationResult null gives false. With no setter, the value is written
                // to JSON as success but ignored on read.
                return (ResponseIsValidBase64EncodedXml?.Success == true &&
                    ResponseXmlIsValidSamlResponse?.Success == true &&
                    AssertionIsProvidedValidationResult?.Success == true &&
                    StatusValidationResult?.Success == true &&
                    IssuerValidationResult?.Success == true &&
                    AuthnStatementValidationResult?.Success == true &&
                    SubjectConfirmationValidationResult?.Success == true &&
                    ConditionsValidationResult?.Success == true &&
                    SignatureValidationResult?.Success == true &&
                    IdentityValidationResult?.Success == true);
            }
        }

        /// <summary>
        /// Builds a message naming each check that is null or failed, using the C# property names
        /// from nameof rather than the JSON keys. Example: failing Issuer and Signature checks give
        /// "The following validation failed: IssuerValidationResult, SignatureValidationResult".
        /// When every check passes, the list is empty and only the prefix is returned.
        /// </summary>
        public string GetWhatFailed()
        {
            var failed = new List<string>();

            // Written as !(x == true) rather than x == false, so a null result, whose lifted
            // comparison yields false, is reported as well.
            if (!(ResponseIsValidBase64EncodedXml?.Success == true))
            {
                failed.Add(nameof(ResponseIsValidBase64EncodedXml));
            }

            if (!(ResponseXmlIsValidSamlResponse?.Success == true))
            {
                failed.Add(nameof(ResponseXmlIsValidSamlResponse));
            }

            if (!(AssertionIsProvidedValidationResult?.Success == true))
            {
                failed.Add(nameof(AssertionIsProvidedValidationResult));
            }

            if (!(StatusValidationResult?.Success == true))
            {
                failed.Add(nameof(StatusValidationResult));
            }

            if (!(IssuerValidationResult?.Success == true))
            {
                failed.Add(nameof(IssuerValidationResult));
            }

            if (!(AuthnStatementValidationResult?.Success == true))
            {
                failed.Add(nameof(AuthnStatementValidationResult));
            }

            if (!(SubjectConfirmationValidationResult?.Success == true))
            {
                failed.Add(nameof(SubjectConfirmationValidationResult));
            }

            if (!(ConditionsValidationResult?.Success == true))
            {
                failed.Add(nameof(ConditionsValidationResult));
            }

            if (!(SignatureValidationResult?.Success == true))
            {
                failed.Add(nameof(SignatureValidationResult));
            }

            if (!(IdentityValidationResult?.Success == true))
            {
                failed.Add(nameof(IdentityValidationResult));
            }

            return "The following validation failed: " + string.Join(", ", failed);
        }
    }

    public class SamlValidationResult
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        /// <summary>
        /// Neither Success nor GetWhatFailed reads ErrorMessages; only the Success flag decides the
        /// outcome.
        /// </summary>
        [JsonProperty("errorMessages")]
        public List<string> ErrorMessages { get; set; }
    }
}
