/*
 * Method attribute naming a progress event, with an optional results type name and an Async flag
 * that starts true; the file also declares typed delegates for completion and progress events.
 */
using System;

namespace AsyncGen
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class GenerateProgressEventAttribute : Attribute
  {
    public GenerateProgressEventAttribute(string eventName)
    {
      this.eventName = eventName;
    }

    public string EventName
    {
      get { return eventName; }
    }

    public string ResultsTypeName
    {
      get { return resultsTypeName; }
      set { resultsTypeName = value; }
    }

    public bool Async
    {
      get { return async; }
      set { async = value; }
    }

    /// <summary>
    /// Set only by the constructor, so the event name is fixed once the attribute is built.
    /// </summary>
    private readonly string eventName;
    private string resultsTypeName;
    private bool async = true;
  }

  public delegate void AsyncCompletedEventHandler<TOutput>(object sender, AsyncCompletedEventArgs<TOutput> args);
  public delegate void ProgressChangedEventHandler<TResults>(object sender, ProgressChangedEventArgs<TResults> args);
}
