using Xunit;

// The tests share the program's current device (DevMess.CurDevMess) and device tables, so they
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
