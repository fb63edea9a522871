/*
 * Answers hit-test and selection queries by descending recursively from a fixed root node and
 * skipping any subtree whose bounding box misses the query point or rectangle. A node whose
 * Children is null is treated as a leaf holding one shape, and inner nodes are asserted to have at
 * least one child. Point tests go through PointInRectangle, so points on a box's edge count as
 * hits. The counting methods visit every node without pruning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace SketchPad.Spatial
{
	public class Index : ISpatialIndex
	{
		private IndexNode _root;

		public Index(IndexNode node)
		{
			// The root must be non-null; this is checked only in debug builds.
			Debug.Assert(node != null);

			_root = node;
		}

		public IndexNode Root
		{
			get { return _root; }
		}

		public IDrawable GetShapeByLocation(Point pt, int ID)
		{
			return GetShapeByLocationHelper(pt, ID, _root);
		}

		private IDrawable GetShapeByLocationHelper(Point pt, int ID, IndexNode node)
		{
			// Pruning step: if the point is outside this node's box, no shape below it can be
			// returned.
			if (!PointInRectangle(pt, node.BoundingBox)) return null;

			if (node.Children == null)
			{
				// IDrawable has no ID, so the ID is read through an ILine cast, or otherwise an
				// ICircle cast.
				int nodeID = (node.Shape is ILine) ? ((ILine) node.Shape).ID : ((ICircle) node.Shape).ID;
				if (ID == nodeID) return node.Shape;
				else return null;
			}
			else
			{
				Debug.Assert(node.Children.Count >= 1);
				// Children are searched in order, and the first matching leaf ends the search.
				foreach (IndexNode childNode in node.Children)
				{
					IDrawable retVal = GetShapeByLocationHelper(pt, ID, childNode);
					if (retVal != null) return retVal;
				}
				return null;
			}
		}

		public IList<IDrawable> GetSelectedShapes(Rectangle rectangle)
		{
			return GetSelectedShapesHelper(rectangle, _root);
		}

		private IList<IDrawable> GetSelectedShapesHelper(Rectangle rectangle, IndexNode node)
		{
			List<IDrawable> retVal = new List<IDrawable>();
			// Only bounding boxes are tested, so a shape is returned when its box meets the
			// rectangle, even if its drawn outline does not.
			if (!rectangle.IntersectsWith(node.BoundingBox)) return retVal;
			
			if (node.Children == null)
			{
				retVal.Add(node.Shape);
				return retVal;
			}

			Debug.Assert(node.Children.Count >= 1);
			foreach (IndexNode childNode in node.Children)
				retVal.AddRange(GetSelectedShapesHelper(rectangle, childNode));
			return retVal;
		}

		public IList<IDrawable> GetShapesUnderPoint(Point pt)
		{
			return GetShapesUnderPointHelper(pt, _root);
		}

		private IList<IDrawable> GetShapesUnderPointHelper(Point pt, IndexNode node)
		{
			List<IDrawable> retVal = new List<IDrawable>();
			// A circle is returned for any point inside its square box, including the corners
			// outside the circle.
			if (!PointInRectangle(pt, node.BoundingBox)) return retVal;

			if (node.Children == null)
			{
				retVal.Add(node.Shape);
				return retVal;
			}

			Debug.Assert(node.Children.Count >= 1);
			foreach (IndexNode childNode in node.Children)
				retVal.AddRange(GetShapesUnderPointHelper(pt, childNode));
			return retVal;
		}

		/// <summary>
		/// Rectangle.Contains excludes the right and bottom edges and never matches a zero-width or
		/// zero-height box. If the point lies on a vertical edge, the box is widened by 1 on each
		/// side; if it lies on a horizontal edge, it is heightened by 1. For example, a vertical
		/// line box (10,10,0,20) and point (10,15) give (9,10,2,20), which contains the point.
		/// </summary>
		private bool PointInRectangle(Point pt, Rectangle rectangle)
		{
			bool onPoint = false;
			Rectangle inflatedRect = rectangle;
			// first check for the degenerate cases
			if (pt.X == rectangle.Left || pt.X == rectangle.Right)
			{
				inflatedRect.Inflate(1, 0);
				onPoint = true;
			}
			if (pt.Y == rectangle.Y || pt.Y == rectangle.Bottom)
			{
				inflatedRect.Inflate(0, 1);
				onPoint = true;
			}
			if (onPoint)
			{
				if (inflatedRect.Contains(pt)) return true;
			}
			else if (rectangle.Contains(pt))
			{
				return true;
			}

			return false;
		}

		private bool PointOnLine(Point pt, Rectangle rectangle)
		{
			Debug.Assert(rectangle.Width == 0 || rectangle.Height == 0);
			if ((rectangle.Width == 0 && pt.X == rectangle.Location.X &&
			     pt.Y >= rectangle.Location.Y && pt.Y <= rectangle.Location.Y + rectangle.Height) ||
			    (rectangle.Height == 0 && pt.Y == rectangle.Location.Y &&
			     pt.X >= rectangle.Location.X && pt.X <= rectangle.Location.X + rectangle.Width))
				return true;

			return false;
		}

		/// <summary>
		/// Computes the number of levels in the index. Leaf node only
		/// is a tree with a single level.
		/// </summary>
		public int GetNumLevels()
		{
			return GetNumLevelsHelper(_root);
		}

		private int GetNumLevelsHelper(IndexNode node)
		{
			// A lone leaf counts as one level.
			if (node.Children == null) return 1;
			
			int numLevels = 0;
			foreach (IndexNode childNode in node.Children)
			{
				// The depth is one more than the deepest child; a root with two leaf children
				// gives 2.
				int childLevels = 1 + GetNumLevelsHelper(childNode);
				if (childLevels > numLevels) numLevels = childLevels;
			}
			return numLevels;
		}
		/// <summary>
		/// Computes the number of nodes in the tree
		/// </summary>
		public int GetNumNodes()
		{
			return GetNumNodesHelper(_root);
		}

		private int GetNumNodesHelper(IndexNode node)
		{
			if (node.Children == null) return 1;

			// An inner node counts itself plus all its descendants, so a root with two leaves
			// gives 3 nodes.
			int numNodes = 1;
			foreach (IndexNode childNode in node.Children)
				numNodes += GetNumNodesHelper(childNode);
			return numNodes;
		}

		/// <summary>
		/// Computes the number of leaf nodes in the tree
		/// </summary>
		public int GetNumLeaves()
		{
			return GetNumLeavesHelper(_root);
		}

		private int GetNumLeavesHelper(IndexNode node)
		{
			// Only leaves add to the count, so a root with two leaves gives 2.
			if (node.Children == null) return 1;

			int numLeaves = 0;
			foreach (IndexNode childNode in node.Children)
				numLeaves += GetNumLeavesHelper(childNode);
			return numLeaves;
		}
	}
}
