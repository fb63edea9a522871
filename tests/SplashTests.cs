/*
 * Paints the splash for each back end off-screen and compares the two pixel by pixel; more than
 * 100 pixels must differ. The EF splash must hold more than 500 pure red and more than 100
 * DarkSlateBlue pixels.
 */
using System.Drawing;
using Xunit;

namespace SketchPad.Tests
{
	public class SplashTests
	{
		[Fact]
		public void SplashPaintsTitleSubtitleAndFrameOfItsBackEnd()
		{
			using (Bitmap ef = Paint(true))
			using (Bitmap linq = Paint(false))
			{
				int differ = 0, red = 0, title = 0;
				for (int x = 0; x < ef.Width; x++)
				for (int y = 0; y < ef.Height; y++)
				{
					Color c = ef.GetPixel(x, y);
					if (c != linq.GetPixel(x, y)) differ++;
					// ToArgb is compared because Color equality also compares names, and GetPixel
					// returns unnamed colours.
					if (c.ToArgb() == Color.Red.ToArgb()) red++;
					if (c.ToArgb() == Color.DarkSlateBlue.ToArgb()) title++;
				}
				Assert.True(differ > 100 && red > 500 && title > 100, differ + " " + red + " " + title);
			}
		}

		private static Bitmap Paint(bool usingEF)
		{
			using (Splash splash = new Splash(usingEF))
			{
				Bitmap bitmap = new Bitmap(splash.Width, splash.Height);
				splash.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
				return bitmap;
			}
		}
	}
}
