using Xunit;

// The IoC container, the main loop and the activity stack are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
