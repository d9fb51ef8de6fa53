using Xunit;

// The engine stand-in keeps its world in static state, as the engine does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
