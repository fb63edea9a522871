namespace SketchPad.Spatial
{
	/// <summary>
	/// A stored circle: drawable and identified.
	/// </summary>
	public interface ICircle : IDrawable, IIdentity
	{
	}
}
