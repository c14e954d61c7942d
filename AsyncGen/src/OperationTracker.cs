/*
 * Tracks asynchronous delegate calls by task ID and marshals their progress and completion back to
 * the synchronization context where each operation was created. A caller registers an operation
 * with CreateOperation on the thread that should receive events, starts the delegate with
 * BeginInvoke passing the same ID as its state, and calls PostOperationCompleted from the
 * completion callback. That method removes the entry, lets the subclass finish the call through
 * CallEndInvoke, and posts OperationCompleted with the output or error. Overloads without a task
 * ID share one internal ID, so only one such operation can be pending at a time.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;

namespace AsyncGen
{
  public abstract class OperationTracker<TServer, TClient, TDelegate, TOutput> : MarshalByRefObject, IDisposable
    where TClient : ClientBase<TServer>
    // NOTE: TDelegate should be a descendent of AsyncDelegate, but such constraints are not allowed by the .NET type
    // system.
  {
    /// <summary>
    /// Backing field for OperationCompleted, updated by the lock-free accessors below.
    /// </summary>
    private AsyncCompletedEventHandler<TOutput> OperationCompletedHandler;
    // This object acts as a dummy task ID, so that callers don't need to provide their own task IDs all of the time.
    private readonly object dummyTaskID = new object();
    protected readonly TClient client;
    private bool disposed;
    private readonly TServer server;
    /// <summary>
    /// Live operations keyed by task ID; every access locks on this dictionary, and an ID can hold
    /// only one pending operation.
    /// </summary>
    private readonly Dictionary<object, OperationState> opStateForTaskID = new Dictionary<object, OperationState>();

    public event AsyncCompletedEventHandler<TOutput> OperationCompleted
    {
      add
      {
        // Combine with the value just read and retry if another thread changed the field before
        // CompareExchange stored the new list.
        while(true)
        {
          AsyncCompletedEventHandler<TOutput> oldHandler = OperationCompletedHandler,
                                              newHandler = (AsyncCompletedEventHandler<TOutput>)Delegate.Combine(oldHandler, value);
          if((object)Interlocked.CompareExchange(ref OperationCompletedHandler, newHandler, oldHandler) == (object)oldHandler) break;
        }
      }
      remove
      {
        while(true)
        {
          AsyncCompletedEventHandler<TOutput> oldHandler = OperationCompletedHandler,
                                              newHandler = (AsyncCompletedEventHandler<TOutput>)Delegate.Remove(oldHandler, value);
          if((object)Interlocked.CompareExchange(ref OperationCompletedHandler, newHandler, oldHandler) == (object)oldHandler) break;
        }
      }
    }

    public OperationTracker(TServer server, TClient client)
    {
      this.client = client;
      this.server = server;
    }

    public void CreateOperation()
    {
      CreateOperation(dummyTaskID);
    }

    public void CreateOperation(object userState)
    {
      // Dictionary.Add throws ArgumentException on a duplicate ID, so a second CreateOperation
      // with the same ID fails until the first is completed.
      lock(opStateForTaskID) opStateForTaskID.Add(userState, new OperationState(userState));
    }

    public bool TryCancelOperation()
    {
      return TryCancelOperation(dummyTaskID);
    }

    public bool TryCancelOperation(object userState)
    {
      OperationState opState;
      // TryGetValue leaves opState null for an unknown task ID, so unknown IDs return false.
      lock(opStateForTaskID) opStateForTaskID.TryGetValue(userState, out opState);
      if(opState != null) opState.Cancelled = true;
      return opState != null;
    }

    public bool IsOperationCancelled()
    {
      return IsOperationCancelled(dummyTaskID);
    }

    public bool IsOperationCancelled(object userState)
    {
      bool cancelled;
      lock(opStateForTaskID)
      {
        // The indexer throws KeyNotFoundException for an unknown ID, unlike TryCancelOperation,
        // which just returns false.
        cancelled = opStateForTaskID[userState].Cancelled;
      }
      return cancelled;
    }

    public void CompleteOperation()
    {
      CompleteOperation(dummyTaskID);
    }

    public void CompleteOperation(object userState)
    {
      OperationState opState;
      lock(opStateForTaskID)
      {
        // An unknown ID throws KeyNotFoundException here; the entry is removed before the
        // operation is ended so no later call can find it.
        opState = opStateForTaskID[userState];
        opStateForTaskID.Remove(userState);
      }
      if(opState == null)
      {
        throw new InvalidOperationException(string.Format("No operation has task ID {0}.", userState));
      }
      // Tells the captured context the operation has ended, without raising the OperationCompleted
      // event.
      opState.Operation.OperationCompleted();
    }

    public void PostOperationCompleted(IAsyncResult iar)
    {
      OperationState opState = null;
      // Example: after CreateOperation() and BeginInvoke(..., callback, null), AsyncState is null
      // and the dummy ID finds the entry; a non-null state must equal the ID given to
      // CreateOperation.
      object userState = (iar.AsyncState==null)?dummyTaskID:iar.AsyncState;
      // This lookup and removal run under the same lock that the other members take.
      lock(opStateForTaskID)
      {
        if(!opStateForTaskID.TryGetValue(userState, out opState))
        {
          throw new InvalidOperationException(string.Format("No operation found with task ID {0}.", iar.AsyncState));
        }
        opStateForTaskID.Remove(userState);
      }
      TOutput output = default(TOutput);
      Exception error = null;
      // Delegate BeginInvoke returns a remoting AsyncResult whose AsyncDelegate is the delegate to
      // finish; any other IAsyncResult gives CallEndInvoke a default delegate.
      AsyncResult ar = iar as AsyncResult;
      TDelegate del = ar==null ? default(TDelegate) : (TDelegate)ar.AsyncDelegate;
      // An exception from EndInvoke is carried as the event's Error instead of escaping the
      // callback thread; reading Output then rethrows it through RaiseExceptionIfNecessary.
      try
      {
        CallEndInvoke(del, iar, out output);
      }
      catch(Exception ex)
      {
        error = ex;
      }
      AsyncCompletedEventArgs args = new AsyncCompletedEventArgs<TOutput>(output, error, opState.Cancelled,
                                                                           opState.Operation.UserSuppliedState);
      // Runs OnOperationCompleted on the operation's captured context and ends the AsyncOperation,
      // so handlers run there rather than on the callback thread.
      opState.Operation.PostOperationCompleted(OnOperationCompleted, args);
    }

    public void SendProgress(SendOrPostCallback d, int progressPercentage)
    {
      SendProgress(d, progressPercentage, dummyTaskID);
    }

    /// <summary>
    /// Send blocks the worker until d has run on the captured context; the PostProgress overloads
    /// queue d and return at once.
    /// </summary>
    public void SendProgress(SendOrPostCallback d, int progressPercentage, object userState)
    {
      OperationState opState = GetOperationState(userState);
      opState.Operation.SynchronizationContext.Send(d,
                                                    new System.ComponentModel.ProgressChangedEventArgs(progressPercentage,
                                                                                                       userState));
    }

    public void SendProgress<TResults>(SendOrPostCallback d, int progressPercentage, TResults results)
    {
      this.SendProgress<TResults>(d, progressPercentage, results, dummyTaskID);
    }

    public void SendProgress<TResults>(SendOrPostCallback d, int progressPercentage, TResults results, object userState)
    {
      OperationState opState = GetOperationState(userState);
      opState.Operation.SynchronizationContext.Send(d,
                                                    new ProgressChangedEventArgs<TResults>(progressPercentage, results,
                                                                                            userState));
    }

    public void PostProgress(SendOrPostCallback d, int progressPercentage)
    {
      PostProgress(d, progressPercentage, dummyTaskID);
    }

    public void PostProgress(SendOrPostCallback d, int progressPercentage, object userState)
    {
      OperationState opState = GetOperationState(userState);
      opState.Operation.Post(d,
                              new System.ComponentModel.ProgressChangedEventArgs(progressPercentage, userState));
    }

    public void PostProgress<TResults>(SendOrPostCallback d, int progressPercentage, TResults results)
    {
      this.PostProgress<TResults>(d, progressPercentage, results, dummyTaskID);
    }

    public void PostProgress<TResults>(SendOrPostCallback d, int progressPercentage, TResults results, object userState)
    {
      OperationState opState = GetOperationState(userState);
      opState.Operation.Post(d,
                              new ProgressChangedEventArgs<TResults>(progressPercentage, results,
                                                                      userState));
    }

    protected virtual void OnOperationCompleted(object args)
    {
      if(OperationCompletedHandler!=null)
      {
        OperationCompletedHandler(this, (AsyncCompletedEventArgs<TOutput>)args);
      }
    }

    /// <summary>
    /// Subclasses call EndInvoke on the typed delegate; whatever it throws becomes the completion
    /// error.
    /// </summary>
    protected abstract void CallEndInvoke(TDelegate d, IAsyncResult iar, out TOutput output);

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// On a fresh remoting lease, a server that implements ISponsor is registered as its sponsor;
    /// Dispose unregisters it.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      ILease lease = (ILease)base.InitializeLifetimeService();
      if(lease.CurrentState == LeaseState.Initial)
      {
        ISponsor sponsor = server as ISponsor;
        if(sponsor!=null)
        {
          lease.Register(sponsor);
        }
      }
      return lease;
    }

    ~OperationTracker()
    {
      Dispose(false);
    }

    /// <summary>
    /// The disposed flag makes repeat calls no-ops; the lease is null when no lifetime service was
    /// set up.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if(disposed) return;
      ILease lease = (ILease)GetLifetimeService();
      if(lease!=null && lease.CurrentState != LeaseState.Null)
      {
        ISponsor sponsor = server as ISponsor;
        if(sponsor!=null)
        {
          lease.Unregister(sponsor);
        }
      }
      disposed = true;
    }

    private OperationState GetOperationState(object userState)
    {
      OperationState opState = null;
      lock(opStateForTaskID) opState = opStateForTaskID[userState];
      if(opState == null)
      {
        throw new ApplicationException(string.Format("No operation found for task ID {0}.", userState));
      }
      return opState;
    }

    /// <summary>
    /// AsyncOperationManager.CreateOperation captures the calling thread's SynchronizationContext,
    /// so CreateOperation must run on the thread where progress and completion callbacks should
    /// arrive.
    /// </summary>
    protected internal class OperationState
    {
      public AsyncOperation Operation;
      public bool Cancelled;

      public OperationState(object userState)
      {
        Operation = AsyncOperationManager.CreateOperation(userState);
        Cancelled = false;
      }
    }
  }
}
