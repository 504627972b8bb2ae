using System.Runtime.CompilerServices;

// The tests drive the internal screens and services as the module's controller does.
[assembly: InternalsVisibleTo("MotionBench.Tests")]
