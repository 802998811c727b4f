/*
 * Checks whether a controller address responds by requesting a fixed path under it and mapping the
 * outcome to a ValidationStatus plus an optional exception. The model overload builds a Uri and
 * hands it to the Uri overload, so both share one request path and the status mapping in
 * GetValidationStatus. Bad URLs give UrlError, transport failures and timeouts give UnknownError,
 * and a 404 gives TenantError.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.ControllerNetwork.Validators
{
    public class ControllerServerValidator : IControllerServerValidator
    {
        
        private const string ValidationPath = "/api/v1/public_keys";
        private readonly HttpClient httpClient;

        public ControllerServerValidator() : this(new HttpClient())
        {
        }

        public ControllerServerValidator(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<ServerValidationResult> ValidateAsync(NetworkControllerModel model)
        {
            if (model == null) return new ServerValidationResult(ValidationStatus.UrlError, null);
            try
            {
                // URL-building errors of these two types become UrlError below; any other
                // exception propagates.
                return await ValidateAsync(model.GenerateControllerUrl());
            }
            catch (Exception ex) when (ex is UriFormatException || ex is ArgumentException)
            {
                Log.Error(ex, "Failed to validate controller url");
                return new ServerValidationResult(ValidationStatus.UrlError, ex);
            }
        }

        public async Task<ServerValidationResult> ValidateAsync(Uri controllerUri)
        {
            Log.Debug($"{nameof(ControllerServerValidator)}. Validate uri {controllerUri}");
            if (controllerUri == null) return new ServerValidationResult(ValidationStatus.UrlError, null);
            try
            {
                // A relative controllerUri makes this throw an ArgumentException subtype, which
                // the last catch reports as UrlError.
                var validationUri = new Uri(controllerUri, ValidationPath);
                // Non-success responses such as 500 do not throw here; only transport failures and
                // timeouts reach the first catch.
                using var responseMessage = await this.httpClient.GetAsync(validationUri);

                return new ServerValidationResult(GetValidationStatus(responseMessage.StatusCode), null);
            } 
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                Log.Error(ex, "Failed to validate controller url");
                return new ServerValidationResult(ValidationStatus.UnknownError, ex);
            }
            catch (Exception ex) when (ex is UriFormatException || ex is ArgumentException)
            {
                Log.Error(ex, "Failed to validate controller url");
                return new ServerValidationResult(ValidationStatus.UrlError, ex);
            }
        }

        /// <summary>
        /// Only 200 gives Ok and 404 gives TenantError; every other status, such as 403, falls
        /// through to UrlError.
        /// </summary>
        private ValidationStatus GetValidationStatus(HttpStatusCode statusCode)
        {
            var result = ValidationStatus.UrlError;
            if (statusCode == HttpStatusCode.OK)
            {
                result = ValidationStatus.Ok;
            }
            else if (statusCode == HttpStatusCode.NotFound)
            {
                result = ValidationStatus.TenantError;
            }

            return result;
        }

    }
}
