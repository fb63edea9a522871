using System.Drawing;

namespace SketchPad.Spatial
{
    /// <summary>
	/// Used during tree-construction process to show bounding boxes
	/// </summary>
	public class IndexBox : IDrawable
	{
		private Rectangle _rectangle;

		public IndexBox(Rectangle rectangle)
		{
			_rectangle = rectangle;
		}

		public void Draw(Graphics g, Pen pen)
		{
			g.DrawRectangle(pen, _rectangle);
		}

		/// <summary>
		/// Does nothing, so these boxes never show selection.
		/// </summary>
		public void Select(Graphics g, Pen pen)
		{
			// all boxes are non-selectable
		}

		public Rectangle GetBoundingBox()
		{
			return _rectangle;
		}
	}
}
