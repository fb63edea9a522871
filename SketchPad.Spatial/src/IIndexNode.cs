/*
 * Contract for a spatial-index tree node: an optional shape, its bounding box, and children that
 * can be added.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SketchPad.Spatial
{
	public interface IIndexNode
	{
		IDrawable Shape { get; }
		Rectangle BoundingBox { get; }
		IList<IndexNode> Children { get; }

		void AddChild(IndexNode node);
		void ExpandBoundingBox(Rectangle rectangle);
	}
}
