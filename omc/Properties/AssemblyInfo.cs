using System.Runtime.CompilerServices;

// The tests reach the internal DatabaseBusiness.
[assembly: InternalsVisibleTo("omc.Tests")]
