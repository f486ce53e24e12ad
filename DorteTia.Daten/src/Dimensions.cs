/// <summary>
/// A mutable pair of integer width and height with public fields.
/// </summary>
internal struct Dimensions
{
	public int Width;

	public int Height;
}
