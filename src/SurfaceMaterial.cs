/// <summary>
/// Surface kinds, where the default value of zero means None.
/// </summary>
public enum SurfaceMaterial
{
	None = 0,
	Snow = 1,
	Ice = 2,
	Metal = 3,
	Slate = 4
}
