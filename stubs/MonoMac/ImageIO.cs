// Stand-in for MonoMac.ImageIO (MonoMac runs only on macOS): decoding and JPEG encoding over System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;

namespace MonoMac.ImageIO
{
	public class CGImageOptions
	{
		public string BestGuessTypeIdentifier { get; set; }
	}

	public class CGImageDestinationOptions
	{
		public float? LossyCompressionQuality { get; set; }
	}

	public class CGImageSource : IDisposable
	{
		string _path;

		public static CGImageSource FromUrl(NSUrl url)
		{
			return File.Exists(url.Path) ? new CGImageSource { _path = url.Path } : null;
		}

		public CGImage CreateImage(int index, CGImageOptions options)
		{
			return new CGImage(new Bitmap(_path));
		}

		public void Dispose()
		{
		}
	}

	public class CGImageDestination : IDisposable
	{
		NSData _data;
		CGImageDestinationOptions _options;
		CGImage _image;

		/// <summary>
		/// The type identifier and image count are ignored, and Close always writes JPEG; ImageIO
		/// encodes in whatever format the identifier names.
		/// </summary>
		public static CGImageDestination FromData(NSData data, string typeIdentifier, int imageCount, CGImageDestinationOptions options)
		{
			return new CGImageDestination { _data = data, _options = options };
		}

		public void AddImage(CGImage image, CGImageDestinationOptions properties)
		{
			_image = image;
		}

		public bool Close()
		{
			var jpeg = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
			var parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)((_options.LossyCompressionQuality ?? 1f) * 100));
			_image.Bitmap.Save(_data.Bytes, jpeg, parameters);
			return true;
		}

		public void Dispose()
		{
		}
	}
}
