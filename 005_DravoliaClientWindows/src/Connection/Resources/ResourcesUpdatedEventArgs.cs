/*
 * Event data carrying the resource list the connection manager raises when the service sends new
 * resource data.
 */
using System;
using System.Collections.Generic;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.Client.Windows.Connection.Resources
{
    public class ResourcesUpdatedEventArgs : EventArgs
    {
        public ResourcesUpdatedEventArgs(IEnumerable<Resource> resources)
        {
            Resources = resources;
        }
        public IEnumerable<Resource> Resources { get; }
    }
}
