/*
 * Command-line options parsed by the CommandLine library. Each attributed property binds to the
 * named long option; StartAfterUpdate has no Option attribute.
 */
using System.Collections.Generic;
using CommandLine;

namespace Dravolia.Client.Windows.Infrastructure.CommandLine
{
    class StartOptions
    {
        public bool StartAfterUpdate { get; set; }

        [Option("update-statuscode")]
        public int UpdateStatusCode { get; set; }
        
        [Option("startup")]
        public bool UserLogin { get; set; } 
        
        [Option("test-profiles")]
        public IEnumerable<string> TestProfiles { get; set; }
    }
}
