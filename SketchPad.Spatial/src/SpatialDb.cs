using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace SketchPad.Spatial
{
	/// <summary>
	/// Some type conventions that we will follow:
	/// * Return ILine / ICircle type when creating a shape
	/// * Return IDrawable type when returning a line or circle
	/// </summary>
	public abstract class SpatialDb : IDisposable
	{
		/// <summary>
		/// Create a line with the specified description if it doesn't already exist
		/// </summary>
		/// <param name="A">Starting point of the line</param>
		/// <param name="B">Ending point of the line</param>
		/// <returns>newly created line</returns>
		public abstract ILine CreateLine(Point A, Point B, string description);

		/// <summary>
		/// Create a circle with the specified description if it doesn't already exist
		/// </summary>
		/// <param name="center">Center coords</param>
		/// <param name="circumference">Coords of any point on the circumference</param>
		public abstract ICircle CreateCircle(Point center, Point circumference, string description);

		/// <summary>
		/// Delete a line or circle in the DB
		/// </summary>
		public abstract void DeleteShape(IDrawable shape);

		/// <summary>
		/// Compute the area of the circle in units
		/// </summary>
		public abstract double ComputeCircleArea(IDrawable shape);

		/// <summary>
		/// Get all shapes in the drawing area
		/// </summary>
		/// <returns>List of lines / circles as IDrawable type</returns>
		public abstract IList<IDrawable> GetAllShapes();
		/// <summary>
		/// Returns every shape's description as one string.
		/// </summary>
		public abstract string GetAllDescriptions();

		/// <summary>
		/// Find shapes with the specified description
		/// </summary>
		/// <param name="description">Can be null or empty string, in which case,
		/// all shapes are found</param>
		public abstract IList<IDrawable> FindShapes(string description);

		/// <summary>
		/// Explicitly save any unsaved changes to the DB. Save is otherwise implicit
		/// whenever any change is made to the DB
		/// </summary>
		public abstract void SaveChanges();

		/// <summary>
		/// Builds an in-memory spatial index for a list of shapes specified in 
		/// <paramref name="shapes"/>
		/// </summary>
		public ISpatialIndex BuildIndex(IList<IDrawable> shapes)
		{
			if (shapes == null || shapes.Count == 0) return null;
			// The cast requires a List<IDrawable>; any other IList implementation throws.
			IDrawable[] arrShapes = ((List<IDrawable>) shapes).ToArray();

			return new Index(BuildIndexHelper(arrShapes, 0, arrShapes.Length - 1, SortAxis.X));
		}

		/// <summary>
		/// Helper method to build the spatial index
		/// </summary>
		/// <param name="arrShapes">Array of shapes</param>
		/// <param name="first">First index in the array we are working with</param>
		/// <param name="last">Last index in the array we are working with</param>
		/// <param name="sortAxis">X / Y axis sorting</param>
		/// <returns>Indexed node</returns>
		private IndexNode BuildIndexHelper(IDrawable[] arrShapes, int first, int last, SortAxis sortAxis)
		{
			// An empty range should never occur, because each split leaves at least one shape on
			// each side.
			if (last < first) {Debug.Assert(false); return null;}
			if (last == first)
			{
				IndexNode leaf = new IndexNode(arrShapes[first]);
				if (DisplayBoundingBoxDelegate != null)
				{
					DisplayBoundingBoxDelegate(leaf.BoundingBox);
				}
				return leaf;
			}

			// Inner node; its box grows to cover every shape in the range before the range is
			// split.
			IndexNode node = new IndexNode();

			// Create a node with the bounding box of its children
			for (int i = first; i <= last; i++)
				node.ExpandBoundingBox(arrShapes[i].GetBoundingBox());
			if (DisplayBoundingBoxDelegate != null)
			{
				DisplayBoundingBoxDelegate(node.BoundingBox);
			}

			// Sort and split the list into 2 halves, and append the resulting tree to current node
			Array.Sort(arrShapes, first, last - first +1, new Comparer(sortAxis));
			sortAxis = (sortAxis == SortAxis.X) ? SortAxis.Y : SortAxis.X;
			// Midpoint split: for first 0 and last 4, children take 0..2 and 3..4, so the left
			// half holds one extra shape when the count is odd.
			node.AddChild(BuildIndexHelper(arrShapes, first, (first + last) / 2, sortAxis));
			node.AddChild(BuildIndexHelper(arrShapes, (first + last) / 2 + 1, last, sortAxis));

			return node;
		}

        /// <summary>
        /// Orders shapes by the left or top edge of their bounding box; equal edges compare as 0.
        /// </summary>
        private class Comparer : IComparer<IDrawable>
		{
			private SortAxis _sortAxis;

			internal Comparer(SortAxis sortAxis)
			{
				_sortAxis = sortAxis;
			}
			public int Compare(IDrawable shape1, IDrawable shape2)
			{
				if (_sortAxis == SortAxis.X) return ComparisonX(shape1, shape2);
				else return ComparisonY(shape1, shape2);
			}

			private static int ComparisonX(IDrawable shape1, IDrawable shape2)
			{
				Debug.Assert(shape1 != null);
				Debug.Assert(shape2 != null);
				Rectangle boundingBox1 = shape1.GetBoundingBox();
				Rectangle boundingBox2 = shape2.GetBoundingBox();
				if (boundingBox1.X == boundingBox2.X) return 0;
				return (boundingBox1.X < boundingBox2.X) ? -1 : 1;
			}

			private static int ComparisonY(IDrawable shape1, IDrawable shape2)
			{
				Debug.Assert(shape1 != null);
				Debug.Assert(shape2 != null);
				Rectangle boundingBox1 = shape1.GetBoundingBox();
				Rectangle boundingBox2 = shape2.GetBoundingBox();
				if (boundingBox1.Y == boundingBox2.Y) return 0;
				return (boundingBox1.Y < boundingBox2.Y) ? -1 : 1;
			}
		}

        private enum SortAxis { X, Y};

		/// <summary>
		/// Called with each node's box as it is created, when set; null means no display.
		/// </summary>
		public abstract DisplayBoundingBox DisplayBoundingBoxDelegate { get; set; }
		/// <summary>
		/// Derived types release their resources here; Dispose passes true.
		/// </summary>
		protected abstract void Dispose(bool disposing);
		public void Dispose()
		{
			Dispose(true);
			// Resources are already released, so the finalizer is not needed.
			GC.SuppressFinalize(this);
		}
	}
}
