/*
 * A UIFontBase that forwards text measuring, printing, wrapping and material or size access to
 * another font chosen by language. Every access goes through _font, which runs SelectFont first.
 * SelectFont keeps the cached font while the language is unchanged; otherwise it loads the first
 * option matching the language, or the first English option if none matches. Outside play mode the
 * language is fixed to Russian. When no font is held, each member returns a neutral value, such as
 * a zero size, the unchanged text or an empty string.
 */
using UnityEngine;
using System;
using EB;
using Debug = EB.Debug;

public class EBFontSelector : UIFontBase
{
    private UIFontBase _font
    {
        // Every read re-checks the language, so a language change is picked up on the next call
        // without any notification.
        get
        {
            SelectFont();
            return _selected;
        }
    }

    UIFontBase _selected;
    EB.Language _selectedLanguage;

    [Serializable]
    public class FontOption
    {
        public Language language;
        public string fontPath = String.Empty;
    }

    public FontOption[] Fonts = new FontOption[0];

    void SelectFont()
    {
        var language = Application.isPlaying ? EB.Localizer.Current : Language.Russian;

        // The cached font is reused only while it is a live object and the language still matches;
        // if it is null or destroyed, loading is tried again.
        if (_selected && language == _selectedLanguage)
            return;

        // The language is recorded before searching, so if neither loop finds an entry, _selected
        // keeps the previous language's font while _selectedLanguage claims the new one.
        _selectedLanguage = language;

        foreach (var option in Fonts)
        {
            if (option.language == language)
            {
                Debug.Log("Loading: " + option.fontPath);
                _selected = EB.Assets.Load<UIFontBase>(option.fontPath, false);
                return;
            }
        }

        // For example, with only an English entry and Russian selected, the first loop finds
        // nothing and this loop loads the English font.
        foreach (var option in Fonts)
        {
            if (option.language == Language.English)
            {
                Debug.Log("Loading Default: " + option.fontPath);
                _selected = EB.Assets.Load<UIFontBase>(option.fontPath, false);
                return;
            }
        }
    }

    public override bool References(UIFontBase font)
    {
        if (font == _font)
            return true;

        return base.References(font);
    }

    #region UIFontBase Abstract Overrides
    public override Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        if (_font)
            return _font.CalculatePrintedSize(text, encoding, symbolStyle);

        return Vector2.zero;
    }

    public override void Print(string text, Color32 color, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, bool encoding, SymbolStyle symbolStyle, Alignment alignment, int lineWidth, bool premultiply)
    {
        if (_font)
            _font.Print(text, color, verts, uvs, cols, encoding, symbolStyle, alignment, lineWidth, premultiply);
    }

    public override string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
    {
        if (_font)
            return _font.WrapText(text, maxWidth, maxLineCount, encoding, symbolStyle);

        return text;
    }

    public override string GetEndOfLineThatFits(string text, float maxWidth, bool encoding, SymbolStyle symbolStyle)
    {
        if (_font)
            return _font.GetEndOfLineThatFits(text, maxWidth, encoding, symbolStyle);

        return string.Empty;
    }
    #endregion Abstract members

    public override Material material
    {
        get
        {
            if (_font)
                return _font.material;

            return null;
        }
        set
        {
            if (_font)
                _font.material = value;
        }
    }
    public override float pixelSize
    {
        get
        {
            if (_font)
                return _font.pixelSize;

            // The value 1 is the neutral fallback when no font is loaded, as is the size of 1
            // below.
            return 1.0f;
        }
        set
        {
            if (_font)
                _font.pixelSize = value;
        }
    }
    public override int size
    {
        get
        {
            if (_font)
                return _font.size;

            return 1;
        }
    }
}
