/*
 * Accepts a string only if it parses as an absolute URI; null or relative input fails.
 */
using System;

namespace Dravolia.Client.Common.ControllerNetwork.Validators
{
    public class ControllerUrlValidator
    {
        public bool IsValid(string controllerUrl)
        {
            return Uri.TryCreate(controllerUrl, UriKind.Absolute, out _);
        }
    }
}
