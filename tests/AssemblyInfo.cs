// System.Drawing's text measurement under Mono (libgdiplus with pango) is not thread-safe, so
// the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
