/*
 * Read-only contract exposing an integer ID and a text description.
 */
namespace SketchPad.Spatial
{
	public interface IIdentity
	{
		int ID { get; }
		string Description { get; }
	}
}
