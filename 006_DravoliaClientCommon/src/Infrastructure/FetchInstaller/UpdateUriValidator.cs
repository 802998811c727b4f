using System;

namespace Dravolia.Client.Common.Infrastructure.FetchInstaller
{
    /// <summary>
    /// Accepts only absolute http or https addresses for an installer download.
    /// </summary>
    public class UpdateUriValidator
    {
        public void Validate(Uri installerUri)
        {
            if (installerUri == null || !installerUri.IsAbsoluteUri
                || (installerUri.Scheme != Uri.UriSchemeHttps && installerUri.Scheme != Uri.UriSchemeHttp))
            {
                throw new ArgumentException($"Installer uri is not allowed: {installerUri}", nameof(installerUri));
            }
        }
    }
}
