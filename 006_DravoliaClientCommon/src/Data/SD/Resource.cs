/*
 * Plain description of one resource: its identity, type, address and the URLs used to open or
 * administer it.
 */
namespace Dravolia.Client.Common.Data.SD
{
    public class Resource
    {
        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string Address
        {
            get;
            set;
        }

        public string OpenUrl
        {
            get;
            set;
        }

        public string AdminUrl
        {
            get;
            set;
        }
    }
}
