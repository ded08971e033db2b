using Xunit;

// The AUX plug-in shares one communication object per method across the process, so plans that
// run against the device stand-in must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
