/*
 * Declares two sync operations over resource, gateway and certificate collections, each returning
 * a bool.
 */
namespace Dravolia.LibClientsCommon.Pam;

using System.Collections.Generic;
using System.Runtime.InteropServices;
using global::Dravolia.Client.Common.Data.SD;

public interface IPamWrapper
{
    /// <summary>
    /// Return and flag marshal as one-byte values, not four-byte Win32 BOOLs.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    bool KubeconfigSync(IEnumerable<Resource> resources, IEnumerable<SdGateway> gateways, IEnumerable<SdCertificate> certificates, [MarshalAs(UnmanagedType.U1)] bool cleanupMissingResources);

    [return: MarshalAs(UnmanagedType.U1)]
    bool SshKnownHostsSync(IEnumerable<SdCertificate> certificates);
}
