/*
 * Declares the two controller validation entry points and the status values their results carry,
 * from UnknownError to Ok.
 */
using System;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.ControllerNetwork.Validators
{
    public interface IControllerServerValidator
    {
        Task<ServerValidationResult> ValidateAsync(NetworkControllerModel model);
        Task<ServerValidationResult> ValidateAsync(Uri controllerUri);
    }

    public enum ValidationStatus
    {
        UnknownError,
        TenantError,
        UrlError,
        Ok
    }
}
