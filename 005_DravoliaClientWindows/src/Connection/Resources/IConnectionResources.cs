/*
 * Exposes the current Resource sequence and an event carrying ResourcesUpdatedEventArgs.
 */
using System;
using System.Collections.Generic;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.Client.Windows.Connection.Resources
{
	public interface IConnectionResources
	{
		IEnumerable<Resource> Resources { get; }

		event EventHandler<ResourcesUpdatedEventArgs> ResourcesUpdated;
	}
}
