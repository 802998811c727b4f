/*
 * Serializable holder for one user identifier string.
 */
using System;

namespace Dravolia.Client.Common.PipeService.Contracts;

[Serializable]
public class UserInfo
{
    public string UserId { get; set; }
}
