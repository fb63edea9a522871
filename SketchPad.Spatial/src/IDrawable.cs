using System.Drawing;

namespace SketchPad.Spatial
{
	/// <summary>
	/// Some type conventions that we will follow:
	/// * Return ILine or ICircle type when saving a line/circle to the DB
	/// * Return IDrawable type when refering to a line or circle
	/// </summary>
	public interface IDrawable
	{
		void Draw(Graphics g, Pen pen);
		void Select(Graphics g, Pen pen);
		/// <summary>
		/// The index relies on this box to prune searches and to sort shapes.
		/// </summary>
		Rectangle GetBoundingBox();
	}
}
