// The stand-in engine is one world, like Unity's: the tests that run it run one at a time.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
