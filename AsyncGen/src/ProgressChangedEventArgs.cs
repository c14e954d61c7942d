/*
 * Extends the framework's progress event arguments with a typed, read-only results value passed to
 * progress handlers alongside the percentage and user state.
 */
using System.ComponentModel;

namespace AsyncGen
{
  public class ProgressChangedEventArgs<TResults> : ProgressChangedEventArgs
  {
    public ProgressChangedEventArgs(int progressPercentage, TResults results, object userState) : base(progressPercentage,
                                                                                                        userState)
    {
      this.results = results;
    }

    public TResults Results
    {
      get { return results; }
    }

    private readonly TResults results;
  }
}
