/*
 * Turns command-line arguments into MagicLinkSettings when args[1] is an absolute URI using the
 * app's scheme and carrying a network query parameter. Otherwise it returns null.
 */
using System;
using System.Web;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Windows.Communication;

namespace Dravolia.Client.Windows.Infrastructure.MagicLink
{
    public class MagicLinkParser
    {
        public MagicLinkSettings Parse(string[] args)
        {
            if (args.Length > 1 && Uri.TryCreate(args[1], UriKind.Absolute, out Uri magicLink))
            {
                if (magicLink.Scheme == AppPaths.Instance.DravoliaAppScheme)
                {
                    // For example, "?network=acme" gives "acme". An empty "network=" gives an
                    // empty string rather than null, so it still produces settings.
                    var networkName = HttpUtility.ParseQueryString(magicLink.Query).Get("network");
                    if(networkName != null)
                    {
                        return new MagicLinkSettings()
                        {
                            NetworkName = networkName
                        };
                    }
                }
            }

            return null;
        }
    }
}
