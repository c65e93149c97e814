using Xunit;

// The tests share one game window and one stand-in server, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
