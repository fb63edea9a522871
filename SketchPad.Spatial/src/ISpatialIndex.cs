/*
 * Queries a tree of index nodes by point, rectangle, or point plus shape ID, and reports tree size
 * statistics.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SketchPad.Spatial
{
	public interface ISpatialIndex
	{
		IndexNode Root { get; }
		IDrawable GetShapeByLocation(Point pt, int ID);
		IList<IDrawable> GetSelectedShapes(Rectangle rectangle);
		IList<IDrawable> GetShapesUnderPoint(Point pt);

		int GetNumLevels();
		int GetNumNodes();
		int GetNumLeaves();
	}
}
