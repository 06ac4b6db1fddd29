// Stand-in for NGUI's UIFont. The game's labels use proxy fonts that point at a real font through
// `replacement`, so a language switch can swap the glyphs (Locale.SubstituteFonts). There are no
// glyphs here; the font only keeps that link.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}
