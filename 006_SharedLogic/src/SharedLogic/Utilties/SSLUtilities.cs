/*
 * Decides whether to accept a server certificate that failed validation, using the current user's
 * Trusted Publishers store as the record of accepted certificates. A thumbprint already in the
 * store is accepted at once. Otherwise the user is asked: Button1 adds the certificate and accepts
 * it, and any other answer opens endpoint selection without awaiting it and rejects it.
 */
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace SharedLogic.Utilties
{
    public class SSLUtilities
    {
        public static async Task<bool> HandleInvalidSSLCertificateAsync(X509Certificate2 sslCertificate)
        {
            using (var store = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);

                if (store.Certificates.Find(X509FindType.FindByThumbprint, sslCertificate.Thumbprint, false).Count != 0)
                {
                    return true;
                }

                var result = await DialogManager.Instance.DisplaySelfSignedCertificateDialogAsync();

                if (result.Response == Classes.ButtonTypeEnum.Button1)
                {
                    store.Add(sslCertificate);
                    return true;
                }

                DialogManager.Instance.DisplayEndpointSelectDialogAsync();
                return false;
            }
        }
    }
}
