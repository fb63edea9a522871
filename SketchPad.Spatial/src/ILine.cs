namespace SketchPad.Spatial
{
	/// <summary>
	/// A stored line: drawable and identified.
	/// </summary>
	public interface ILine : IDrawable, IIdentity
	{
	}
}
