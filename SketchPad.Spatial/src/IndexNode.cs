/*
 * A tree node is either a leaf that wraps one shape and copies its bounding box, or an inner node
 * with no shape whose box grows through ExpandBoundingBox to cover its children. Children stays
 * null until the first AddChild, and Index treats null Children as the leaf marker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace SketchPad.Spatial
{
	public class IndexNode : IIndexNode
	{
		private IDrawable _shape;
		private Rectangle _boundingBox;
		private List<IndexNode> _children;

		public IndexNode()
		{
			_shape = null;
			// This sentinel box has Right and Bottom of -1 through int wraparound. Expanding it
			// with (10,10,5,5) gives x=10 and width max(-11,5)=5, so the result is exactly
			// (10,10,5,5).
			_boundingBox = new Rectangle(Int32.MaxValue, Int32.MaxValue, 
				Int32.MinValue, Int32.MinValue);
			_children = null;
		}

		public IndexNode(IDrawable shape)
		{
			Debug.Assert(shape != null);

			_shape = shape;
			_boundingBox = shape.GetBoundingBox();
			_children = null;
		}
		public IDrawable Shape
		{
			get { return _shape; }
		}

		public Rectangle BoundingBox
		{
			get { return _boundingBox; }
		}

		public IList<IndexNode> Children
		{
			get { return _children; }
		}

		public void AddChild(IndexNode node)
		{
			if (node == null) return;
			if (_children == null) _children = new List<IndexNode>();
			_children.Add(node);
		}

		public void ExpandBoundingBox(Rectangle rectangle)
		{
			int x = Math.Min(BoundingBox.X, rectangle.X);
			int y = Math.Min(BoundingBox.Y, rectangle.Y);
			// Width and height run from the new top-left corner to the farther edge. For example,
			// (0,0,10,10) expanded with (5,20,10,5) becomes (0,0,15,25).
			int width = Math.Max((BoundingBox.Right - x), (rectangle.Right - x));
			int height = Math.Max((BoundingBox.Bottom - y), (rectangle.Bottom - y));
		
			_boundingBox = new Rectangle(x, y, width, height);
		}
	}
}
