/*
 * xUnit tests that set up the Mac layer and drive it through PlatformManager.Instance, each in a
 * fresh temporary folder. They check SQLite access, the backend type, top-level listing, watcher
 * events and start rules, image detection, and the size, format and skip cases of thumbnails.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Unix;
using Telmeria.Sysatia.Backend;
using Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific;
using Xunit;

namespace Telmeria.Sysatia.Sync.MacOSX.Tests
{
	// Each job of the layer, through PlatformManager.Instance as the sync client reaches it.
	public class PlatformTests
	{
		readonly PlatformManager _platform;
		/// <summary>
		/// xUnit builds a new instance for each test, so the Guid name gives each test its own
		/// folder.
		/// </summary>
		readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public PlatformTests()
		{
			MacOSPlatformManager.Setup();
			_platform = PlatformManager.Instance;
			Directory.CreateDirectory(_folder);
		}

		string MakePng(int width, int height)
		{
			var path = Path.Combine(_folder, width + ".png");
			using (var bitmap = new Bitmap(width, height))
				bitmap.Save(path, ImageFormat.Png);
			return path;
		}

		[Fact]
		public void OpensSQLiteAndMakesBackend()
		{
			using (var connection = _platform.DbProviderFactory.CreateConnection())
			{
				connection.ConnectionString = "Data Source=" + Path.Combine(_folder, "sync.db");
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "select 6 * 7";
				// SQLite returns integers as long, so the expected value is 42L; a boxed int would
				// not equal the boxed long.
				Assert.Equal(42L, command.ExecuteScalar());
			}
			Assert.IsType<SysatiaAccountHandler>(_platform.MakeBackend());
		}

		[Fact]
		public void EnumerateDirectoryListsTopEntriesHiddenIncluded()
		{
			Directory.CreateDirectory(Path.Combine(_folder, "sub"));
			File.WriteAllText(Path.Combine(_folder, "file.txt"), "x");
			File.WriteAllText(Path.Combine(_folder, ".hidden"), "x");
			File.WriteAllText(Path.Combine(_folder, "sub", "inner.txt"), "x");

			// Sorted ordinally because no listing order is assumed; '.' sorts before letters:
			// .hidden, file.txt, sub.
			var listed = _platform.EnumerateDirectory(_folder).OrderBy(entry => entry, StringComparer.Ordinal);
			Assert.Equal(new[] { ".hidden", "file.txt", "sub" }.Select(entry => Path.Combine(_folder, entry)), listed);
		}

		[Fact]
		public void WatcherReportsChangesUnderTheLinkPathItWasGiven()
		{
			// The watcher is given a symlink to the folder, and the reported path must use the
			// link, not its target.
			var link = _folder + ".link";
			new UnixSymbolicLinkInfo(link).CreateSymbolicLinkTo(_folder);
			var watcher = _platform.MakeFSWatcher();
			string reported = null;
			var changed = new ManualResetEventSlim();
			watcher.Changed += (sender, e) =>
			{
				reported = reported ?? e.Path;
				changed.Set();
			};
			watcher.Path = link;
			watcher.EnableRaisingEvents = true;

			File.WriteAllText(Path.Combine(_folder, "new.txt"), "x");

			// Waits up to ten seconds because events arrive on another thread.
			Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));
			Assert.Equal(Path.Combine(link, "new.txt"), reported);
			watcher.EnableRaisingEvents = false;
		}

		[Fact]
		public void WatcherWithoutPathThrowsOnStart()
		{
			Assert.Throws<ArgumentException>(() => _platform.MakeFSWatcher().EnableRaisingEvents = true);
		}

		[Fact]
		public void IsImageGoesByExtensionWhateverItsCase()
		{
			// Upper-case .JPG still counts; a name without an extension does not.
			Assert.True(_platform.ThumbnailGenerator.IsImage("/pictures/Holiday.JPG"));
			Assert.False(_platform.ThumbnailGenerator.IsImage("/pictures/notes.txt"));
			Assert.False(_platform.ThumbnailGenerator.IsImage("/pictures/README"));
		}

		[Fact]
		public void ThumbnailIsJpegOfTheSizeAskedFromRgbAndPaletteImages()
		{
			var gif = Path.Combine(_folder, "palette.gif");
			using (var bitmap = new Bitmap(300, 200))
				bitmap.Save(gif, ImageFormat.Gif);

			// Saving a GIF with System.Drawing gives an indexed, palette image, so the generator
			// must handle both RGB and palette sources.
			foreach (var image in new[] { MakePng(300, 200), gif })
			{
				var output = new MemoryStream();
				_platform.ThumbnailGenerator.GenerateThumbnail(image, output, 64, 48);

				output.Position = 0;
				using (var thumbnail = new Bitmap(output))
				{
					Assert.Equal(ImageFormat.Jpeg.Guid, thumbnail.RawFormat.Guid);
					// The size must match the request exactly, even though 300x200 (3:2) and 64x48
					// (4:3) differ in shape.
					Assert.Equal(new Size(64, 48), thumbnail.Size);
				}
			}
		}

		[Fact]
		public void NoThumbnailForSmallerImageOrZeroWidth()
		{
			var output = new MemoryStream();
			_platform.ThumbnailGenerator.GenerateThumbnail(MakePng(32, 32), output, 64, 64);
			// A zero width writes nothing, and neither does the 32x32 source under a 64x64
			// request; both calls share one stream, so a length of 0 proves neither call wrote.
			_platform.ThumbnailGenerator.GenerateThumbnail(MakePng(300, 200), output, 0, 64);
			Assert.Equal(0, output.Length);
		}
	}
}
