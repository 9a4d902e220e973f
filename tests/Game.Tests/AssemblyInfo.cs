using Xunit;

// The engine stand-in, the modules and the agents are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
