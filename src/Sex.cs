/// <summary>
/// Two-valued enumeration whose default value, zero, is Female.
/// </summary>
public enum Sex
{
	Female = 0,
	Male = 1
}
