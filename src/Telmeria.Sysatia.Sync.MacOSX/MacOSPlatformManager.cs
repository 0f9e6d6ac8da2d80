/*
 * Supplies the macOS implementations behind PlatformManager. Setup installs one instance as
 * PlatformManager.Instance, and that instance hands out FSEvents watchers, the account backend,
 * the Sqlite provider, the thumbnail generator and filters for .DS_Store and Icon files. Directory
 * listing goes through a reflected method, which is either the runtime's non-public
 * Directory.EnumerateKind or the local EnumerateEntries fallback. The constructor checks that
 * method's signature before any call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.MacOSX;
using Telmeria.Sysatia.Interface;
using Telmeria.Sysatia.Sync.FileSystem;
using Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific;
using Telmeria.Sysatia.Sync.MacOSX;
using MonoMac.Foundation;
using Mono.Unix;
using Telmeria.Sysatia.Backend;

namespace Telmeria.Sysatia.Sync.MacOSX
{
	public class MacOSPlatformManager : PlatformManager
	{
		static readonly string[] _macosxFilters = new string[] { "*/.DS_Store", "*/Icon\r" };

		static public void Setup()
		{
			PlatformManager.Instance = new MacOSPlatformManager();
		}

		IThumbnailGenrator thumbnailGenerator;

		MacOSPlatformManager()
			: base()
		{
			thumbnailGenerator = new MacThumbnailGenerator();

			// The runtime's own EnumerateKind is preferred. The fallback has the same four
			// parameters, so EnumerateDirectory can invoke either one the same way.
			EnumerateKind = typeof(Directory).GetMethod("EnumerateKind", BindingFlags.NonPublic | BindingFlags.Static)
				?? typeof(MacOSPlatformManager).GetMethod("EnumerateEntries", BindingFlags.NonPublic | BindingFlags.Static);
			var pars = EnumerateKind.GetParameters();
			// Fails at construction, not on the first listing, if the method found does not take
			// (string, string, SearchOption, FileAttributes) and return IEnumerable<string>.
			if (EnumerateKind.ReturnType != typeof(IEnumerable<string>) ||
				 pars.Length != 4 || 
				 pars[0].ParameterType != typeof(string) ||
				 pars[1].ParameterType != typeof(string) ||
				 pars[2].ParameterType != typeof(SearchOption) ||
				 pars[3].ParameterType != typeof(FileAttributes))
				throw new Exception("EnumerateKind changed.");
		}

		MethodInfo EnumerateKind;

		// Mono 6 has no Directory.EnumerateKind: the entries whose attributes share a flag with kind.
		static IEnumerable<string> EnumerateEntries(string path, string searchPattern, SearchOption searchOption, FileAttributes kind)
		{
			return Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption).Where(entry => (File.GetAttributes(entry) & kind) != 0);
		}

		#region PlatformManager impletation

		public override IFSWatcher MakeFSWatcher()
		{
			return new MacFSWatcher();
		}

		public override IAccountHandler MakeBackend()
		{
			return new SysatiaAccountHandler();
		}
		#endregion

		#region IPlatformSpecific implementation

		public override System.Data.Common.DbProviderFactory DbProviderFactory { get { return Mono.Data.Sqlite.SqliteFactory.Instance; } }

		public override ILink Link { get { return null; } }

		public override StringComparer FileSystemComparer { get { return StringComparer.InvariantCulture; } }

		public override IThumbnailGenrator ThumbnailGenerator { get { return thumbnailGenerator; } }

		public override string GetPhysicalPath(string path)
		{
			return path;
		}

		public override IEnumerable<string> SystemFilters { get { return _macosxFilters ;} }

		public override IEnumerable<string> EnumerateDirectory(string path)
		{
			// The Normal, Directory, Hidden and ReadOnly mask lists top-level entries that have
			// any of those flags. In the fallback, this is decided by a bitwise AND with each
			// entry's attributes.
			return (IEnumerable<string>) EnumerateKind.Invoke(null, new object[]{path, "*", SearchOption.TopDirectoryOnly, (FileAttributes.Normal | FileAttributes.Directory | FileAttributes.Hidden | FileAttributes.ReadOnly)});
		}
		#endregion
	}
}
