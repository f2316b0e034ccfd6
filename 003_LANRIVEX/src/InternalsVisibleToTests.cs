using System.Runtime.CompilerServices;

// the licence classes are internal; the tests in tests/003 reach them
[assembly: InternalsVisibleTo("Tests")]
