using System;
using System.Diagnostics;
using System.Drawing;

namespace SketchPad.Spatial
{
	public static class Util
	{
		/// <summary>
		/// Odd size, so the handle centres on the point: 7 / 2 = 3 gives a box from x - 3 to x + 3.
		/// </summary>
		private static int SelectHandleSize = 7;

		/// <summary>
		/// Computes the distance between 2 points
		/// </summary>
		/// <param name="A">Center of the shape</param>
		/// <param name="B">In circle shapes, a point on the circumference</param>
		/// <returns>Euclidean distance between A and B</returns>
		public static int ComputeDistance(Point A, Point B)
		{
			// The squared terms are int arithmetic and overflow for coordinate differences above
			// about 46340.
			int distance = Convert.ToInt32(
				Math.Sqrt((A.X - B.X) * (A.X - B.X) + (A.Y - B.Y) * (A.Y - B.Y)));
			Debug.WriteLine(String.Format("Distance from {0} to {1} is {2}", A, B, distance));
			return distance;
		}

		/// <summary>
		/// Square box enclosing the circle: centre (10,10) with radius 5 gives (5,5,10,10).
		/// </summary>
		public static Rectangle ComputeBoundingRectangle(Point center, Point circumference)
		{
			int distance = ComputeDistance(center, circumference);
			return new Rectangle(center.X - distance, center.Y - distance, distance * 2, distance * 2);
		}

		public static void DrawCircleHelper(Graphics g, Pen pen, Point center, Point circumference)
		{
			g.DrawEllipse(pen, ComputeBoundingRectangle(center, circumference));
		}

		public static Rectangle CreateSelectionHandle(int x, int y)
		{
			return new Rectangle(x - SelectHandleSize / 2, y - SelectHandleSize / 2,
			                     SelectHandleSize, SelectHandleSize);
		}
	}

}
