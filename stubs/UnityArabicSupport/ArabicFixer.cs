// Stand-in for UnityArabicSupport's ArabicFixer, which reshapes Arabic text into the joined glyph
// forms a plain font renderer needs. Shaping glyphs is a renderer's work and nothing is rendered
// here, so the text is kept as written.
namespace UnityArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str)
        {
            return str;
        }
    }
}
