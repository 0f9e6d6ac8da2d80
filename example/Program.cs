/*
 * Walks the folder named by the first argument through the platform layer: prints each entry,
 * writes a .thumb.jpg thumbnail into the current directory for each entry IsImage accepts, opens
 * the sysatia.db database, prints the backend type, then reports changes in the folder until Enter
 * is pressed.
 */
using System;
using System.IO;
using Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific;
using Telmeria.Sysatia.Sync.MacOSX;

namespace Telmeria.Sysatia.Sync.Example
{
	// Does the sync client's part: loads the Mac layer and uses each of its parts on a folder.
	static class Program
	{
		static void Main(string[] args)
		{
			var folder = args[0];
			// Must run before Instance is read, because PlatformManager never assigns Instance
			// itself.
			MacOSPlatformManager.Setup();
			var platform = PlatformManager.Instance;

			foreach (var entry in platform.EnumerateDirectory(folder))
			{
				Console.WriteLine(entry);
				if (!platform.ThumbnailGenerator.IsImage(entry))
					continue;
				var thumbnail = Path.GetFileName(entry) + ".thumb.jpg";
				using (var output = File.Create(thumbnail))
					platform.ThumbnailGenerator.GenerateThumbnail(entry, output, 64, 64);
				Console.WriteLine("thumbnail " + thumbnail);
			}

			using (var connection = platform.DbProviderFactory.CreateConnection())
			{
				connection.ConnectionString = "Data Source=sysatia.db";
				connection.Open();
				Console.WriteLine("database open, SQLite " + connection.ServerVersion);
			}

			Console.WriteLine("backend " + platform.MakeBackend().GetType());

			var watcher = platform.MakeFSWatcher();
			watcher.Path = folder;
			watcher.Changed += (sender, e) => Console.WriteLine("changed " + e.Path);
			// Path is set first, because enabling a watcher without a path throws
			// ArgumentException.
			watcher.EnableRaisingEvents = true;
			Console.WriteLine("watching " + folder + ", Enter stops");
			Console.ReadLine();
			watcher.EnableRaisingEvents = false;
		}
	}
}
