using Xunit;

// The Unity stand-in holds one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
