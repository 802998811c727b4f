/*
 * Settings passed to the check factory: the controller URL and a list of check types to skip,
 * which starts empty.
 */
using System;
using System.Collections.Generic;

namespace Dravolia.Client.Common.PreconnectionChecks
{
    public class PreconnectionConfig
    {
        public Uri ControllerUrl { get; set; }
        public List<PreconnectionCheckType> SkipChecks { get; set; } = new List<PreconnectionCheckType>();
    }
}
