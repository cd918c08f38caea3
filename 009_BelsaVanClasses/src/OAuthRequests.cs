/*
 * Models the login requests a client can send, plus a few related replies. AuthenticationRequest
 * is abstract and carries a custom converter. When JSON is read as that base type, the converter
 * looks at the numeric authenticationRequestType first and builds the matching subclass: user name
 * and password, SAML, or access link. The login and access-link subclasses set that type in their
 * constructors, so a serialized request carries the value the converter later reads. The MFA and
 * identity-provider types are plain data shapes.
 */
using System;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;
using Newtonsoft.Json.Linq;

namespace BelsaVan.Classes
{
    [JsonConverter(typeof(AuthenticationRequestConverter))]
    public abstract class AuthenticationRequest
    {
        [JsonProperty("authenticationRequestType")]
        public AuthenticationTypeEnum AuthenticationRequestType { get; set; }

        [JsonProperty("securityCode")]
        public string SecurityCode { get; set; }

        /// <summary>
        /// Nullable, so a request may carry a security code, an MFA token, both or neither.
        /// </summary>
        [JsonProperty("mfaToken")]
        public Guid? MfaToken { get; set; }

        [JsonProperty("limitedAccess")]
        public bool LimitedAccess { get; set; }

        [JsonProperty("authenticationType")]
        public string OAuthenticationType { get; set; }

        /// <summary>
        /// Private and nested, so it is reached only through the attribute on
        /// AuthenticationRequest. Create only chooses which instance to return.
        /// </summary>
        private class AuthenticationRequestConverter : JsonCreationConverter<AuthenticationRequest>
        {
            /// <summary>
            /// Reads authenticationRequestType as an int and casts it to the enum before the
            /// switch. Both SAML values build the same SamlAuthenticationRequest. Any other value,
            /// including a number the enum does not define, throws ArgumentOutOfRangeException.
            /// </summary>
            protected override AuthenticationRequest Create(Type objectType, JObject jObject)
            {
                var requestType = (AuthenticationTypeEnum)jObject
                    .Value<int>("authenticationRequestType");

                switch (requestType)
                {
                    case AuthenticationTypeEnum.Username_Password:
                        return new LoginAuthenticationRequest();
                    case AuthenticationTypeEnum.SSO_Saml:
                    case AuthenticationTypeEnum.SSO_Saml_Full_Access:
                        return new SamlAuthenticationRequest();
                    case AuthenticationTypeEnum.AccessLink:
                        return new AccessLinkAuthenticationRequest();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }

    public class LoginAuthenticationRequest : AuthenticationRequest
    {
        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        public LoginAuthenticationRequest()
        {
            // Sets the value the converter switches on, so a serialized login request reads back
            // as LoginAuthenticationRequest.
            AuthenticationRequestType = AuthenticationTypeEnum.Username_Password;
        }
    }

    public class AccessLinkAuthenticationRequest : AuthenticationRequest
    {
        [JsonProperty("accessLinkToken")]
        public string AccessLinkToken { get; set; }

        [JsonProperty("anonymousUserFirstName")]
        public string AnonymousUserFirstName { get; set; }

        [JsonProperty("anonymousUserLastName")]
        public string AnonymousUserLastName { get; set; }

        [JsonProperty("anonymousUserEmail")]
        public string AnonymousUserEmail { get; set; }

        public AccessLinkAuthenticationRequest()
        {
            // Sets the access-link value for the same reason, so the round trip yields this
            // subclass.
            AuthenticationRequestType = AuthenticationTypeEnum.AccessLink;
        }
    }

    /// <summary>
    /// Has no constructor that sets the request type, so the caller must set SSO_Saml or
    /// SSO_Saml_Full_Access before serializing. Otherwise the enum default is written.
    /// </summary>
    public class SamlAuthenticationRequest : AuthenticationRequest
    {
        [JsonProperty("samlToken")]
        public string SamlToken { get; set; }
    }

    public class IsAuthenticatedResponse
    {
        [JsonProperty("isAuthenticated")]
        public bool IsAuthenticated { get; set; }
    }

    public class ResendMFAEmailRequest
    {
        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("applicationID")]
        public string ApplicationID { get; set; }
    }

    public class MFAAppSetupResponse
    {
        [JsonProperty("manualEntryKey")]
        public string ManualEntryKey { get; set; }
        [JsonProperty("qrCodeSetupImageUrl")]
        public string QrCodeSetupImageUrl { get; set; }
    }

    public class IdentityProvider
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("samlConfigurationId")]
        public int SamlConfigurationId { get; set; }
    }
}
