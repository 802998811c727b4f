/*
 * A preconnection check that passes only when the controller server validator returns Ok for the
 * configured controller URL. Any other status becomes a PreconnectionException whose details hold
 * that URL.
 */
using System;
using System.Threading.Tasks;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.PreconnectionChecks.Exceptions;

namespace Dravolia.Client.Common.PreconnectionChecks
{
    public class NetworkValidationCheck : IPreconnectionCheck
    {
        private readonly IControllerServerValidator serverValidator;
        private Uri controllerUrl;

        public NetworkValidationCheck(IControllerServerValidator serverValidator, Uri controllerUrl)
        {
            this.serverValidator = serverValidator;
            this.controllerUrl = controllerUrl;
        }

        public PreconnectionCheckType CheckType => PreconnectionCheckType.NetworkValidation;

        public async Task ExecuteAsync()
        {
            // Exceptions thrown by the validator itself are not caught here, so they reach the
            // caller without being wrapped.
            var validationResult = await this.serverValidator.ValidateAsync(this.controllerUrl);

            if (validationResult.Status == ValidationStatus.Ok)
            {
                return;
            }

            throw new PreconnectionException(CheckType, "Unable to resolve dravolia.", controllerUrl.ToString());
        }
    }
}
