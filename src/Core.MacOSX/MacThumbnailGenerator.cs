using System;
using System.IO;
using Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific;
using MonoMac.Foundation;
using MonoMac.ImageIO;
using MonoMac.CoreGraphics;

namespace Core.MacOSX
{
	public class MacThumbnailGenerator : IThumbnailGenrator
	{
		NSMutableSet _imgFormats = new NSMutableSet();
	
		public MacThumbnailGenerator()
		{
			// Liste des formats pris en charge par Apple
			// https://developer.apple.com/library/prerelease/mac/documentation/GraphicsImaging/Reference/CGImageSource_Ref/Esoteric/Esoteric.html#//apple_ref/doc/constant_group/Image_Sources_Supported_in_OS_X_v10_4_and_Later

			_imgFormats.Add((NSString)".jpeg");
			_imgFormats.Add((NSString)".jpg");
			_imgFormats.Add((NSString)".png");
			_imgFormats.Add((NSString)".gif");
		}

		public bool IsImage(string absolutePath)
		{
			var index = absolutePath.LastIndexOf('.');
			if (index < 0)
				return false;
			// The extension keeps its dot and is lower-cased, so "Photo.JPG" gives ".jpg". If the
			// last dot sits in a folder name, the tail holds a '/' and matches no format.
			var ext = absolutePath.Substring(index).ToLower();

			return _imgFormats.Contains(ext);
		}

		public void GenerateThumbnail(string absolutePath, Stream output, int width, int height)
		{
			// Non-positive sizes write nothing to output; they would also divide by zero below.
			if (width <= 0 || height <= 0)
				return;

			// Create an autorelease pool to hold the allocated Objective-C objects
			using (var pool = new NSAutoreleasePool())
        	{
				// Allocate and initialize an NSURL object from the path of the disk image.

				NSUrl url = NSUrl.FromFilename(absolutePath);

				// Allocate and initialize a CGImageSource object using the CGImageSourceCreateFromURL function.

				CGImageSource csrc = CGImageSource.FromUrl(url);
				if (csrc != null)
				{
					// fetch the image from the source

					CGImageOptions opts = new CGImageOptions();
					opts.BestGuessTypeIdentifier = "public.jpeg";

					CGImage image = csrc.CreateImage(0, opts);


					// Whole-number ratios. For a 4000x3000 source and a 200x200 target, this gives
					// 20 and 15, and scale is 15.
					int widthScale = image.Width / width;
					int heightScale = image.Height / height;
					int scale = Math.Min(widthScale, heightScale);

					// Scale is 0 when the source is smaller than the target in either dimension,
					// and then nothing is written.
					if (scale > 0)
					{
						// With the numbers above, this gives 266*1.5=399 by 200*1.5=300. Both
						// sides are at least the target, so the crop fits.
						int thumbw = (int)((image.Width / scale) * 1.5);
						int thumbh = (int)((image.Height / scale) * 1.5);

						// create bitmap context to draw into
						byte[] bits = new byte[thumbw * thumbh * 4];
						// 4 bytes per pixel and a row stride of 4*thumbw, matching the size of
						// bits.
						CGBitmapContext bitmapContext = new CGBitmapContext(bits, thumbw, thumbh, 8, 4 * thumbw, CGColorSpace.CreateDeviceRGB(), CGImageAlphaInfo.PremultipliedLast);

						// See https://developer.apple.com/library/mac/documentation/GraphicsImaging/Conceptual/drawingwithquartz2d/dq_context/dq_context.html#//apple_ref/doc/uid/TP30001066-CH203-SW3
						// all drawing will happen into the bitmap context that we just created
						bitmapContext.DrawImage(new System.Drawing.RectangleF(0f, 0f, thumbw, thumbh), image);
						CGImage reduced = bitmapContext.ToImage();

						// Centres the crop: (399-200)/2=99 and (300-200)/2=50.
						int offsetX = (thumbw - width) / 2;
						int offsetY = (thumbh - height) / 2;

						System.Drawing.RectangleF cropRect = new System.Drawing.RectangleF(offsetX, offsetY, width, height);
						CGImage cropped = reduced.WithImageInRect(cropRect);


						CGImageDestinationOptions destOpts = new CGImageDestinationOptions();
						destOpts.LossyCompressionQuality = 0.75f;
						NSData data = new NSMutableData();
						CGImageDestination dest = CGImageDestination.FromData(data, "public.jpeg", 0, destOpts);


						dest.AddImage(cropped, null);

						dest.Close();

						var fstream = data.AsStream();
						byte[] buffer = new byte[1024];
						int read =0;
						// Rewinds so the copy starts at the first encoded byte.
						fstream.Seek(0, SeekOrigin.Begin);

						do
						{
							read = fstream.Read(buffer, 0, buffer.Length);
							if (read > 0)
								output.Write(buffer, 0, read);
						} while (read > 0);
					

						dest.Dispose();
						data.Dispose();
						cropped.Dispose();
						reduced.Dispose();
						bitmapContext.Dispose();
					}
					image.Dispose();
					csrc.Dispose();

				}
        	} // NSAutoReleasePool automatically frees all Objective-C objects

		}
	}
}
