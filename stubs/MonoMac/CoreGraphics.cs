// Stand-in for MonoMac.CoreGraphics (MonoMac runs only on macOS): images and drawing over System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MonoMac.CoreGraphics
{
	public enum CGImageAlphaInfo
	{
		PremultipliedLast = 1,
	}

	// Quartz draws into a bitmap context of four components only in an RGB colour space, not in a grey or indexed one.
	public class CGColorSpace
	{
		internal readonly bool IsRgb;

		internal CGColorSpace(bool isRgb)
		{
			IsRgb = isRgb;
		}

		public static CGColorSpace CreateDeviceRGB()
		{
			return new CGColorSpace(true);
		}
	}

	public class CGImage : IDisposable
	{
		internal readonly Bitmap Bitmap;

		internal CGImage(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public int Width { get { return Bitmap.Width; } }

		public int Height { get { return Bitmap.Height; } }

		public CGColorSpace ColorSpace { get { return new CGColorSpace((Bitmap.PixelFormat & PixelFormat.Indexed) == 0); } }

		public CGImage WithImageInRect(RectangleF rect)
		{
			return new CGImage(Bitmap.Clone(rect, Bitmap.PixelFormat));
		}

		public void Dispose()
		{
			Bitmap.Dispose();
		}
	}

	public class CGBitmapContext : IDisposable
	{
		readonly Bitmap _bitmap;

		public CGBitmapContext(byte[] data, int width, int height, int bitsPerComponent, int bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
		{
			if (!colorSpace.IsRgb)
				throw new ArgumentException("No bitmap context of four components in a grey or indexed colour space");
			// The data buffer and row layout are ignored here, while real Quartz draws into the
			// given buffer.
			_bitmap = new Bitmap(width, height);
		}

		// Quartz puts the origin at the bottom left.
		public void DrawImage(RectangleF rect, CGImage image)
		{
			using (var graphics = Graphics.FromImage(_bitmap))
				graphics.DrawImage(image.Bitmap, rect.X, _bitmap.Height - rect.Bottom, rect.Width, rect.Height);
		}

		public CGImage ToImage()
		{
			return new CGImage(new Bitmap(_bitmap));
		}

		public void Dispose()
		{
			_bitmap.Dispose();
		}
	}
}
