/*
 * Callback taking a rectangle; index building passes it each node's bounding box.
 */
using System.Drawing;

namespace SketchPad.Spatial
{
	public delegate void DisplayBoundingBox(Rectangle rectangle);
}
