/*
 * Holds the user's profile and the data bundle that combines the user with their resources and an
 * admin URL. Equality of UserInfo compares identity, names, email and admin flag, so two profiles
 * that differ only in their avatar count as the same.
 */
using System;
using Newtonsoft.Json;

namespace Dravolia.Client.Common.Data.SD
{
    [Serializable]
    public class UserInfo
    {
        public string Id
        {
            get;
            set;
        }

        public string FirstName
        {
            get;
            set;
        }

        public string LastName
        {
            get;
            set;
        }

        public string Email
        {
            get;
            set;
        }

        public string AvatarUrl
        {
            get;
            set;
        }

        public bool IsAdmin
        {
            get;
            set;
        }

        /// <summary>
        /// AvatarUrl is left out on purpose here, and GetHashCode leaves it out too, which keeps
        /// the two consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherUserInfo = obj as UserInfo;
            return otherUserInfo != null
                && Id == otherUserInfo.Id
                && FirstName == otherUserInfo.FirstName
                && LastName == otherUserInfo.LastName
                && Email == otherUserInfo.Email
                && IsAdmin == otherUserInfo.IsAdmin;
        }

        /// <summary>
        /// Folds Id, FirstName, LastName, Email and IsAdmin into one value with a fixed seed and
        /// multiplier, using the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 309256383;
            hashCode = hashCode * -1521134295 + Id ?. GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + FirstName ?. GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + LastName ?. GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + Email ?. GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + IsAdmin.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Bundle of what is shown for a user: the resource list, the user profile and the admin URL;
    /// any of them may be null until set.
    /// </summary>
    public class SDData
    {
        public System.Collections.Generic.List<Resource> Resources
        {
            get;
            set;
        }

        public UserInfo User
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
