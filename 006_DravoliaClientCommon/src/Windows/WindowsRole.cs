/*
 * Works out whether the current Windows user belongs to an administrators group. The check starts
 * on the thread pool as soon as the object is built, and IsCurrentUserAdmin awaits it before
 * returning the cached flag. The lookup uses the domain when the machine is joined to one and the
 * domain is reachable, and the local machine otherwise.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Windows
{
    public class WindowsRole : IWindowsRole
    {
        private bool isAdmin;

        private readonly Task initTask;

        /// <summary>
        /// Starting here means the directory lookup usually finishes before the first question; any
        /// error it throws surfaces when IsCurrentUserAdmin awaits it.
        /// </summary>
        public WindowsRole()
        {
            initTask = InitAsync();
        }

        public async Task<bool> IsCurrentUserAdmin()
        {
            // isAdmin is written by the pool thread, so it may be read only after initTask has
            // completed.
            if (!initTask.IsCompleted) {
                await initTask;
            }

            return isAdmin;
        }

        private Task InitAsync()
        {
            return Task.Run(() => {
                using (var windowsIdentity = WindowsIdentity.GetCurrent()) {
                    isAdmin = IsAdminUserNoCache(windowsIdentity.Name);
                }
            });
        }

        private static bool IsAdminUserNoCache(string username)
        {
            var isAdmin = false;
            PrincipalContext principalContext;

            try {
                // Throws ActiveDirectoryObjectNotFoundException on a machine that is not joined to
                // a domain, which sends the lookup to the local machine context.
                System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();
                
                try {
                    principalContext = new PrincipalContext(ContextType.Domain);
                } catch (PrincipalServerDownException) {
                    principalContext = new PrincipalContext(ContextType.Machine);
                }
            } catch (ActiveDirectoryObjectNotFoundException) {
                principalContext = new PrincipalContext(ContextType.Machine);
            }

            var userPrincipal = UserPrincipal.FindByIdentity(principalContext, username);

            if (userPrincipal != null) {
                // Admin when any authorization group, nested groups included, has one of four
                // well-known admin SIDs; a user that cannot be found stays non-admin.
                isAdmin = userPrincipal.GetAuthorizationGroups().Any(principal => principal.Sid.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid)
                    || principal.Sid.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid)
                    || principal.Sid.IsWellKnown(WellKnownSidType.AccountAdministratorSid)
                    || principal.Sid.IsWellKnown(WellKnownSidType.AccountEnterpriseAdminsSid));
            }

            Log.Info($"Windows CurrentUser role. IsAdmin = {isAdmin} UserName = {username}.");

            return isAdmin;
        }
    }
}
