/// <summary>
/// Output codec choices numbered zero to five, the last being Gif.
/// </summary>
public enum ProResCodec
{
	Proxy = 0,
	LT = 1,
	Normal = 2,
	HQ = 3,
	FourFour = 4,
	Gif = 5
}
