/*
 * Specializes the tracker for operations with no result by fixing the output type to object and
 * exposing the non-generic completion event in place of the generic one. Subclasses implement only
 * the two-argument CallEndInvoke; the sealed override calls it and reports a null output.
 * OnOperationCompleted raises this class's own handler field, not the base class's event.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace AsyncGen
{
  public abstract class OperationTracker<TServer, TClient, TDelegate> : OperationTracker<TServer, TClient, TDelegate,
                                                                                           object>
    where TClient : ClientBase<TServer>
  {
    public OperationTracker(TServer server, TClient client) : base(server, client)
    {
    }

    public new event AsyncCompletedEventHandler OperationCompleted
    {
      add
      {
        // Lock-free subscribe: combine with the value just read and retry if another thread
        // changed the field before CompareExchange stored the new list.
        while(true)
        {
          AsyncCompletedEventHandler oldHandler = operationCompletedHandler,
                                     newHandler = (AsyncCompletedEventHandler)Delegate.Combine(oldHandler, value);
          if((object)Interlocked.CompareExchange(ref operationCompletedHandler, newHandler, oldHandler) == (object)oldHandler) break;
        }
      }
      remove
      {
        while(true)
        {
          AsyncCompletedEventHandler oldHandler = operationCompletedHandler,
                                     newHandler = (AsyncCompletedEventHandler)Delegate.Remove(oldHandler, value);
          if((object)Interlocked.CompareExchange(ref operationCompletedHandler, newHandler, oldHandler) == (object)oldHandler) break;
        }
      }
    }

    protected override void OnOperationCompleted(object args)
    {
      if(operationCompletedHandler!=null)
      {
        // The base class builds AsyncCompletedEventArgs<object>, which derives from the
        // non-generic type, so this cast succeeds.
        operationCompletedHandler(this, (AsyncCompletedEventArgs)args);
      }
    }

    protected sealed override void CallEndInvoke(TDelegate d, IAsyncResult iar, out object output)
    {
      CallEndInvoke(d, iar);
      output = null;
    }

    protected abstract void CallEndInvoke(TDelegate d, IAsyncResult iar);

    private AsyncCompletedEventHandler operationCompletedHandler;
  }
}
