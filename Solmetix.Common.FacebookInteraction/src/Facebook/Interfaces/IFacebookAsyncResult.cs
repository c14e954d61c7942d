using System;

namespace Facebook.Interfaces
{
    /// <summary>
    /// The outcome of an asynchronous Facebook call; Error is null on success.
    /// </summary>
    public interface IFacebookAsyncResult
    {
        Exception Error { get; }
    }
}
