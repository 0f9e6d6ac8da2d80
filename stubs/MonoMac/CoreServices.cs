// Stand-in for MonoMac.CoreServices (MonoMac runs only on macOS): FSEventStream over System.IO.FileSystemWatcher.
using System;
using System.IO;
using System.Linq;
using MonoMac.Foundation;

namespace MonoMac.CoreServices
{
	public enum FSEventStreamCreateFlags
	{
		None = 0,
	}

	public struct FSEvent
	{
		public string Path { get; set; }
	}

	public class FSEventStreamEventsArgs : EventArgs
	{
		public FSEvent[] Events { get; set; }
	}

	public class FSEventStream : IDisposable
	{
		readonly FileSystemWatcher[] _watchers;

		public event EventHandler<FSEventStreamEventsArgs> Events;

		/// <summary>
		/// Latency and flags are ignored here, so each change is raised at once as a one-event
		/// batch, whereas FSEvents waits out the latency and may coalesce changes.
		/// </summary>
		public FSEventStream(string[] paths, TimeSpan latency, FSEventStreamCreateFlags flags)
		{
			_watchers = paths.Select(path => new FileSystemWatcher(path) { IncludeSubdirectories = true }).ToArray();
			foreach (var watcher in _watchers)
			{
				watcher.Created += OnChanged;
				watcher.Changed += OnChanged;
				watcher.Deleted += OnChanged;
				watcher.Renamed += OnChanged;
			}
		}

		void OnChanged(object sender, FileSystemEventArgs e)
		{
			var events = Events;
			if (events != null)
				events(this, new FSEventStreamEventsArgs { Events = new[] { new FSEvent { Path = e.FullPath } } });
		}

		public void ScheduleWithRunLoop(NSRunLoop runLoop)
		{
		}

		public void Start()
		{
			SetRaising(true);
		}

		public void Stop()
		{
			SetRaising(false);
		}

		void SetRaising(bool value)
		{
			foreach (var watcher in _watchers)
				watcher.EnableRaisingEvents = value;
		}

		public void Invalidate()
		{
		}

		public void Dispose()
		{
			foreach (var watcher in _watchers)
				watcher.Dispose();
		}
	}
}
