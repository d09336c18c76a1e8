// The tests share process-wide state of the program (Globals, the log directory, the GUI state cache, the updater's
// pipe name), so they run one class at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
