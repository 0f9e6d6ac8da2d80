/*
 * Abstract platform layer reached through the static Instance, whose setter is protected, so a
 * setup step must run before callers read it; until then it is null. Callers get platform-bound
 * services from it: watchers, the backend, the database, path handling and images.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Telmeria.Sysatia.Interface;

namespace Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific
{
	public abstract class PlatformManager
	{
		public static PlatformManager Instance { get; protected set; }

		protected PlatformManager()
		{
		}

		#region PlatformManager

		public abstract IFSWatcher MakeFSWatcher();

		public abstract IAccountHandler MakeBackend();

		#endregion

		#region IPlatformSpecific

		public abstract DbProviderFactory DbProviderFactory { get; }

		public abstract ILink Link { get; }

		public abstract StringComparer FileSystemComparer { get; }

		public abstract IThumbnailGenrator ThumbnailGenerator { get; }

		public abstract string GetPhysicalPath(string path);

		public abstract IEnumerable<string> SystemFilters { get; }

		public abstract IEnumerable<string> EnumerateDirectory(string path);

		#endregion
	}
}
