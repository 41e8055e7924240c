using Xunit;

// The device managers and the stand-in devices are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
