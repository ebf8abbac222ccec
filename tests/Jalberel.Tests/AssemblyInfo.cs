// The engine stand-in, Globals and the client's singletons are static, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
