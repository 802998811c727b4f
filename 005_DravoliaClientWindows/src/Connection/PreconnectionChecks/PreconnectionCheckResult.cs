/*
 * Holds whether pre-connection checks passed plus an error description, both set only by the
 * constructor and defaulting to false and empty.
 */
namespace Dravolia.Client.Windows.Connection.PreconnectionChecks
{
    public class PreconnectionCheckResult
    {
        public PreconnectionCheckResult(bool isPassed = false, string errorDescription = "")
        {
            IsPassed = isPassed;
            ErrorDescription = errorDescription;
        }

        public bool IsPassed { get; private set; }
        public string ErrorDescription { get; private set; }
    }
}
