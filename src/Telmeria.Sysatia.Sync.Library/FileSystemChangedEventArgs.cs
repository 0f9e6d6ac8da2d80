/*
 * Carries the changed path to IFSWatcher.Changed handlers; it is set once and read-only
 * afterwards.
 */
using System;

namespace Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific
{
	public class FileSystemChangedEventArgs : EventArgs
	{
		public FileSystemChangedEventArgs(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }
	}
}
