/*
 * Tests the spatial index and the shape classes on LinqToSql shapes built in memory with fixed
 * IDs; BuildIndex is called on a LinqToSqlDb aimed at the local TDS port. The assembly attribute
 * turns off parallel runs for the whole test assembly, so tests that share one server and database
 * run one at a time. The last test draws each shape on a transparent bitmap and checks chosen
 * pixels and bounding boxes for both back ends.
 */
using System.Collections.Generic;
using System.Drawing;
using SketchPad.LinqToSql;
using SketchPad.Spatial;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SketchPad.Tests
{
	public class SpatialTests
	{
		// A diagonal line, a circle of radius 5 and a vertical line, by X: 0, 45, 100.
		private static readonly Line s_line = new Line(new Point(0, 0), new Point(10, 10), "line") { ID = 1 };
		private static readonly Circle s_circle = new Circle(new Point(50, 50), new Point(50, 55), "circle") { ID = 2 };
		private static readonly Line s_vertical = new Line(new Point(100, 0), new Point(100, 40), "vertical") { ID = 3 };

		private static ISpatialIndex BuildIndex(List<Rectangle> boxes)
		{
			using (SpatialDb db = new LinqToSqlDb("Data Source=127.0.0.1,14330"))
			{
				// The method group collects each reported box in the order it is reported.
				db.DisplayBoundingBoxDelegate = boxes.Add;
				return db.BuildIndex(new List<IDrawable> { s_vertical, s_circle, s_line });
			}
		}

		[Fact]
		public void IndexFindsTheShapesUnderPointsAndRectangles()
		{
			List<Rectangle> boxes = new List<Rectangle>();
			ISpatialIndex index = BuildIndex(boxes);

			// The line box (0,0,10,10) and the circle box (45,45,10,10) join into (0,0,55,55).
			// Adding the vertical line's (100,0,0,40) gives the root (0,0,100,55), then the three
			// shape boxes follow.
			Assert.Equal(new[] { new Rectangle(0, 0, 100, 55), new Rectangle(0, 0, 55, 55), new Rectangle(0, 0, 10, 10),
				new Rectangle(45, 45, 10, 10), new Rectangle(100, 0, 0, 40) }, boxes);
			Assert.Equal(new IDrawable[] { s_circle }, index.GetShapesUnderPoint(new Point(50, 50)));
			Assert.Equal(new IDrawable[] { s_line }, index.GetSelectedShapes(new Rectangle(5, 5, 10, 10)));
			Assert.Same(s_circle, index.GetShapeByLocation(new Point(50, 50), 2));
			Assert.Null(index.GetShapeByLocation(new Point(50, 50), 1));
			Assert.Empty(index.GetShapesUnderPoint(new Point(70, 20)));
			Assert.Empty(index.GetSelectedShapes(new Rectangle(20, 20, 10, 10)));
		}

		[Fact]
		public void IndexCountsItsLevelsNodesAndLeaves()
		{
			ISpatialIndex index = BuildIndex(new List<Rectangle>());

			// This agrees with the boxes above: a root, one inner node and three leaves make five
			// nodes on three levels.
			Assert.Equal(3, index.GetNumLevels());
			Assert.Equal(5, index.GetNumNodes());
			Assert.Equal(3, index.GetNumLeaves());
		}

		[Fact]
		public void IndexRules()
		{
			using (SpatialDb db = new LinqToSqlDb("Data Source=127.0.0.1,14330"))
			{
				// Both a null list and an empty list give no index.
				Assert.Null(db.BuildIndex(null));
				Assert.Null(db.BuildIndex(new List<IDrawable>()));
			}
			// A point on a vertical line lies on its box of zero width.
			Assert.Equal(new IDrawable[] { s_vertical }, BuildIndex(new List<Rectangle>()).GetShapesUnderPoint(new Point(100, 20)));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ShapesDrawSelectAndBoundThemselves(bool ef)
		{
			// Both back ends get the same shapes; EF's factories take a leading 0 and then the
			// same coordinates.
			IDrawable line = ef ? (IDrawable) EF.Line.CreateLine(0, 30, 10, 10, 10) : new Line(new Point(30, 10), new Point(10, 10), null);
			IDrawable circle = ef ? (IDrawable) EF.Circle.CreateCircle(0, 20, 30, 20, 38) : new Circle(new Point(20, 30), new Point(20, 38), null);
			using (Bitmap bitmap = new Bitmap(40, 50))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				line.Draw(g, Pens.Black);
				circle.Draw(g, Pens.Black);
				// The circle's centre is (20,30) and its radius is 8, so (12,30) is on its left
				// edge; (27,8) and (17,30) stay unmarked until Select draws.
				Assert.Equal(new[] { true, false, true, false }, new[] { Marked(bitmap, 20, 10), Marked(bitmap, 27, 8), Marked(bitmap, 12, 30), Marked(bitmap, 17, 30) });
				line.Select(g, Pens.Black);
				circle.Select(g, Pens.Black);
				Assert.Equal(new[] { true, true }, new[] { Marked(bitmap, 27, 8), Marked(bitmap, 17, 30) });
			}
			// The line is given right to left yet gets a box of zero height from x 10; the
			// circle's box is its centre minus 8, with a side of 16.
			Assert.Equal(new Rectangle(10, 10, 20, 0), line.GetBoundingBox());
			Assert.Equal(new Rectangle(12, 22, 16, 16), circle.GetBoundingBox());
		}

		private static bool Marked(Bitmap bitmap, int x, int y)
		{
			// A new Bitmap starts fully transparent, so any alpha above zero means something was
			// drawn there.
			return bitmap.GetPixel(x, y).A != 0;
		}
	}
}
