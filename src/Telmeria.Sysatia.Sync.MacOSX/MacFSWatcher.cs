/*
 * Watches a directory tree with a macOS FSEvents stream and re-raises each reported change as a
 * Changed event. Setting EnableRaisingEvents to true resolves the configured Path to its real
 * location and opens a stream on it. Events arrive through the main run loop, and their paths are
 * rewritten under the configured Path before Changed fires. Path must be set before watching
 * starts, and Dispose or the finalizer stops the stream.
 */
using System;
using System.IO;
using Telmeria.Sysatia.Sync.FileSystem;
using MonoMac.CoreServices;
using MonoMac.Foundation;
using Mono.Unix;
using Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific;

namespace Telmeria.Sysatia.Sync.FileSystem
{
	internal class MacFSWatcher : IDisposable, IFSWatcher
	{
		FSEventStream eventStream;
		bool eventStreamIsRunning;

		string _realPath;
		string _mappedPath;

		public MacFSWatcher()
		{
			eventStream = null;
			eventStreamIsRunning = false;
			_realPath = null;
			_mappedPath = null;
		}

		public event EventHandler<FileSystemChangedEventArgs> Changed;

		~MacFSWatcher()
		{
			Dispose();
		}

		#region Starting and stoping

		private void Start()
		{
			if (String.IsNullOrEmpty(Path))
				throw new ArgumentException("path is null or empty.");

			try
			{
				// The stream watches and reports this resolved path, and OnFSEventStreamEvents
				// maps it back to _mappedPath.
				_realPath = UnixPath.GetCompleteRealPath(_mappedPath);
			}
			catch (Exception ex)
			{
				throw new FileNotFoundException(string.Format("the directory {0} does not exist.", Path), ex);
			}

			// ensure no dead eventstream
			if (eventStream != null)
			{
				eventStream.Events -= OnFSEventStreamEvents;
				eventStream.Dispose();
				eventStream = null;
			}

			// restart again watching
			if (Directory.Exists(Path))
			{
				eventStreamIsRunning = false;
				// Changes are batched over a two-second latency. If the directory is missing,
				// eventStream stays null, so EnableRaisingEvents still reads false.
				eventStream = new FSEventStream(new[] { _realPath }, TimeSpan.FromSeconds(2), FSEventStreamCreateFlags.None);

				eventStream.Events += OnFSEventStreamEvents;
				eventStream.ScheduleWithRunLoop(NSRunLoop.Main);
				eventStream.Start();
				eventStreamIsRunning = true;
			}
		}

		private void Stop()
		{
			if (eventStream != null && eventStreamIsRunning)
			{
				// Stop listening to events
				eventStream.Stop();
				eventStream.Invalidate();
				eventStream.Dispose();
				eventStream = null;
				eventStreamIsRunning = false;
			}
		}

		#endregion

		#region Event Handling

		private void OnFSEventStreamEvents(object sender, FSEventStreamEventsArgs e)
		{
			if (Changed == null)
				return;

			for (int i = 0; i < e.Events.Length; i++)
			{
				var path = e.Events[i].Path;

				if (!path.StartsWith(_realPath))
				{
					continue;
				}

				// For example, with _realPath /a/real, _mappedPath /m and event /a/real/x/y, the
				// remainder /x/y is trimmed to x/y and combined into /m/x/y.
				path = System.IO.Path.Combine(_mappedPath, path.Substring(_realPath.Length).Trim(new[] { '/' }));
				Changed(this, new FileSystemChangedEventArgs(path));
			}
		}
		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			Stop();
			EnableRaisingEvents = false;
		}

		#endregion

		#region IFSWatcher implementation

		public bool EnableRaisingEvents
		{
			get
			{
				return eventStream != null;
			}
			set
			{
				if (value == EnableRaisingEvents)
					return;

				if (value)
					Start();
				else
					Stop();
			}
		}

		public string Path
		{
			get
			{
				return _mappedPath;
			}
			set
			{
				if (EnableRaisingEvents)
					throw new InvalidOperationException("watcher is already started.");
				_mappedPath = value;
			}
		}

		#endregion
	}
}
