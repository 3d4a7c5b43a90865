// The engine stand-in's frame loop is one global loop: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestCollectionOrderer("Ixvevo.Tests.GameLast", "Ixvevo.Tests")]
