/*
 * Checks a tenant name case-insensitively: null or empty fails, and otherwise it must match the
 * pattern below.
 */
using System.Text.RegularExpressions;

namespace Dravolia.Client.Common.ControllerNetwork.Validators
{
    public class TenantValidator
    {
        /// <summary>
        /// Allows 3 to 64 letters, digits or hyphens, starting and ending with a letter or digit;
        /// "ab" fails and "a-b" passes.
        /// </summary>
        private readonly Regex regex = new Regex("^[a-z0-9]([a-z0-9-]{1,62}[a-z0-9])$", RegexOptions.IgnoreCase);

        public bool IsValid(string tenant)
        {
            if (string.IsNullOrEmpty(tenant))
            {
                return false;
            }
            
            if (!this.regex.IsMatch(tenant))
            { 
                return false;
            }
            
            return true;
        }
    }
}
