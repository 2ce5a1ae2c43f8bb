using Xunit;

// The engine stand-in's loop, the managers' single instances and the virtual server are process-wide,
// as in the game: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
