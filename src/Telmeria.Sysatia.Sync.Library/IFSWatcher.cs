/*
 * Watcher contract: set Path, then EnableRaisingEvents, to receive Changed events.
 */
using System;

namespace Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific
{
	public interface IFSWatcher
	{
		event EventHandler<FileSystemChangedEventArgs> Changed;

		bool EnableRaisingEvents { get; set; }

		string Path { get; set; }
	}
}
