/*
 * Carries an admin URL, user info and a resource sequence for SDChanged subscribers, keeping each
 * constructor argument in a get-only property.
 */
using System;
using System.Collections.Generic;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.Client.Windows.Connection.EventArguments
{
    public class SDChangedEventArgs : EventArgs
    {
        public SDChangedEventArgs(string adminUrl, UserInfo userInfo, IEnumerable<Dravolia.Client.Common.Data.SD.Resource> resources)
        {
            AdminUrl = adminUrl;
            UserInfo = userInfo;
            // Stored by reference, so a lazy sequence is only enumerated when read.
            Resources = resources;
        }
        public string AdminUrl { get; }
        public UserInfo UserInfo { get; }
        public IEnumerable<Dravolia.Client.Common.Data.SD.Resource> Resources { get; }
    }
}
