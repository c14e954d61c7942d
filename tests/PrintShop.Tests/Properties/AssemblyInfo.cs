using Xunit;

// Several tests start servers on 127.0.0.1 and wait on worker threads; run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
