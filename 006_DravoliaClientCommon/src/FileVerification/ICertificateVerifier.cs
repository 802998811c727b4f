/*
 * File verification offered as a void call and as a Try variant returning bool.
 */
namespace Dravolia.Client.Common.FileVerification
{
    public interface ICertificateVerifier
    {
        void VerifyFile(string fileName);
        bool TryVerifyFile(string fileName);
    }
}
