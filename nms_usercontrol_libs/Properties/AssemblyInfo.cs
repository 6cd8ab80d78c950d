using System.Runtime.CompilerServices;

// The tests reach the internal DataGridItemBusiness.
[assembly: InternalsVisibleTo("omc.Tests")]
