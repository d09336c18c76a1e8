// The test project reaches the library's internal classes (e.g. 015's package cache).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Pritatro.Tests")]
