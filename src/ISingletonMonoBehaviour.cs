/// <summary>
/// Exposes a read-only flag reporting whether the object is a singleton.
/// </summary>
internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
