/*
 * Adds a typed result to the framework's completion event arguments, alongside the error,
 * cancellation flag and user state.
 */
using System;
using System.ComponentModel;

namespace AsyncGen
{
  public class AsyncCompletedEventArgs<TOutput> : AsyncCompletedEventArgs
  {
    private TOutput output;

    public AsyncCompletedEventArgs(TOutput output, Exception error, bool cancelled, object userState) : base(error,
                                                                                                              cancelled,
                                                                                                              userState)
    {
      this.output = output;
    }

    public TOutput Output
    {
      // RaiseExceptionIfNecessary throws if the operation failed or was cancelled, so Output is
      // returned only after a successful completion.
      get { RaiseExceptionIfNecessary(); return output; }
    }
  }
}
