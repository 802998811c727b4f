/*
 * Declares a WCF service contract whose single operation passes MagicLinkSettings.
 */
using System.ServiceModel;

namespace Dravolia.Client.Windows.Communication
{
    [ServiceContract]
    public interface IMagicLinkServiceContract
    {
        [OperationContract]
        void ChangeSettings(MagicLinkSettings value);
    }
}
