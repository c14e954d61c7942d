/*
 * Exposes a read-only Guid identifying the asynchronous request of an implementing client.
 */
using System;

namespace Solmetix.Data.Model
{
	public interface IAsyncClient
	{
		Guid AsyncRequestId { get; }
	}
}
