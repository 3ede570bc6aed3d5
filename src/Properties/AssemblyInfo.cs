using System.Runtime.CompilerServices;

// The tests reach the controllers the program joins, e.g. DownloadController through a proxy.
[assembly: InternalsVisibleTo("appupdater.Tests")]
