// The engine stand-in and the game's singletons are static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
