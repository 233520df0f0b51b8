// Stand-in for ArabicSupport (outside library): no glyph shaping headless, the text is returned unchanged.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str) { return str; }
	}
}
