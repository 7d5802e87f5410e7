using Xunit;

// The Unity stand-in keeps one loop and one scene list for the process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
