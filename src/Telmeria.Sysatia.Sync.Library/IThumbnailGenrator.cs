/*
 * Checks whether a path is an image and writes its thumbnail into a stream.
 */
using System.IO;

namespace Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific
{
	public interface IThumbnailGenrator
	{
		bool IsImage(string absolutePath);

		void GenerateThumbnail(string absolutePath, Stream output, int width, int height);
	}
}
