using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Unity 4.6 introduced a new dynamic font rendering path. Their font doesn't support vertex colors however,
/// so it's quite ugly without going through alpha 8 -> RGBA -> Premultiply Alpha tricks.
/// </summary>

public class UnityFont : UIFontBase
{
    public Font font;
    public float yOffset = 0f;
    public FontStyle fontStyle = FontStyle.Normal;
    /// <summary>
    /// Glyphs are requested at this pixel size, and Print and CalculatePrintedSize divide by it, so
    /// their output is in multiples of the font size.
    /// </summary>
    public int fontSize = 32;
    public float lineSpace = 2.0f;
    public float spaceWidth = 2f;
    #region Tables
	
	/// <summary>
	/// Color stack filled by NGUITools.ParseSymbol; Print seeds it with the caller's color and
	/// draws with its top entry.
	/// </summary>
	private List<Color> mColors = new List<Color>();

    #endregion

    /// <summary>
    /// Instances that have measured text, so the shared rebuild callback can mark every user of a
    /// Font dirty.
    /// </summary>
    static List<UnityFont> _fonts = new List<UnityFont>();

    #region Inherited
    public override Material material { get { return font != null ? font.material : null; } set {  } }
    /// <summary>
    /// Layout is already in font-size units, so pixel size stays 1 and assignments are ignored.
    /// </summary>
    public override float pixelSize { get { return 1f; } set {  } }
    public override int size { get { return fontSize; } }

    static void SetupCallback(Font font)
    {
        // One callback per Font: an existing callback is kept, and the shader is swapped only on
        // first setup.
        if (font.textureRebuildCallback == null)
        {
            font.material.shader = Shader.Find("Unlit/Transparent Colored Font");

            font.textureRebuildCallback = delegate()
            {
                foreach (var f in _fonts)
                {
                    // Destroyed instances stay in the list; Unity's bool conversion is false for
                    // them, so they are skipped.
                    if (f && f.font == font)
                        f.MarkAsDirty();
                }
            };
        }
    }

    void SetupCallback()
    {
        // Registration happens on measurement; Print does not call it. The callback is set up for
        // whichever font is assigned at the time.
        if (!_fonts.Contains(this))
        {
            _fonts.Add(this);
        }
        if (font != null)
        {
            SetupCallback(font);
        }
    }

    public override Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        SetupCallback();

        var final = Vector2.zero;

        if (font != null && text != null && text.Length > 0)
        {
            if (encoding) text = NGUITools.StripSymbols(text);

            CharacterInfo ch;
            float rw = 0f, rh = 0f, bw = 0f;
            // Line height in font-size units. Example: fontSize 32 and lineSpace 2 give 34 / 32 =
            // 1.0625 per line.
            float sizeMod = (size + lineSpace) / fontSize;
            bool shouldNotAdvance = true;

            for (int i = 0, imax = text.Length; i < imax; ++i)
            {
                char c = text[i];

                if (c == '\n')
                {
                    if (rw > bw) bw = rw;
                    rw = 0f;
                    rh += sizeMod;
                    continue;
                }

                if (encoding && c == '[')
                {
                    var add = NGUITools.ParseSymbol(text, i, mColors);
                    // ParseSymbol returns the tag length; skip all but one character, since the
                    // loop adds the last step.
                    if (add > 0) { i += (add - 1); continue; }
                }

                if (c == ' ')
                {
                    // Example: spaceWidth 2 at fontSize 32 adds 0.0625.
                    rw += spaceWidth/fontSize;
                    continue;
                }
                else if (font.GetCharacterInfo(c, out ch, fontSize, fontStyle))
                {
                    // Width counts the glyph's left offset plus its width over its own size.
                    // Example: vert.x 2, width 14, size 32 gives 0.5.
                    float glyphRealStart = ch.vert.x / ch.size;
                    float glyphRealEnd = glyphRealStart + ch.vert.width / ch.size;

                    rw += glyphRealEnd;
                }
                else if (font.HasCharacter(c))
                {
                    // The glyph exists but is not in the texture yet, so the whole string is
                    // requested; its width is missing from this result.
                    font.RequestCharactersInTexture(text, fontSize, fontStyle);
                    shouldNotAdvance = false;
                }
            }

            if (!shouldNotAdvance)
            {
                MarkAsDirty();
            }

            final.x = (rw > bw) ? rw : bw;
            // The last line is counted too, so N lines give N times sizeMod.
            final.y = rh + sizeMod;
        }

        return final;
    }

    void Align(BetterList<Vector3> verts, int indexOffset, Alignment alignment, float x, float lineWidth)
    {
        if (alignment != Alignment.Left && fontSize > 0)
        {
            // Converts the pixel line width to font-size units to match x. Example: lineWidth 320,
            // fontSize 32, x 6 shifts right by 4 or centres by 2.
            lineWidth /= fontSize;

            float val = (alignment == Alignment.Right) ? (lineWidth - x) : (lineWidth - x) * 0.5f;
            // Lines wider than the box are never shifted left.
            if (val < 0f) val = 0f;

            // Only vertices from indexOffset on belong to the current line, so earlier lines keep
            // their shift.
            for (int i = indexOffset; i < verts.size; ++i)
            {
                Vector3 v = verts.buffer[i];
                v.x += val;
                verts.buffer[i] = v;
            }
        }
    }
    public override void Print(string text, Color32 color, BetterList<Vector3> verts,
        BetterList<Vector2> uvs, BetterList<Color> cols, bool encoding, SymbolStyle symbolStyle,
        Alignment alignment, int lineWidth, bool premultiply)
    {
        if (font != null && text != null && text.Length > 0)
        {
            // The stack restarts every call with the caller's color at the bottom, so color tags
            // from earlier text do not carry over.
            mColors.Clear();
            mColors.Add(color);
            
            // Components of the glyph quad
            CharacterInfo ch;
            var shouldNotAdvance = true;
            // First vertex of the current line; reset after each newline so Align shifts one line
            // at a time.
            int indexOffset = verts.size;
            float start = 0f;
            float pos = yOffset;

            for (int i = 0, imax = text.Length; i < imax; ++i)
            {
                char c = text[i];

                if (c == '\n')
                {
                    if (alignment != Alignment.Left)
                    {
                        Align(verts, indexOffset, alignment, start, lineWidth);
                        indexOffset = verts.size;
                    }
                    start = 0f;
                    // Same step as sizeMod in CalculatePrintedSize, moving down one line.
                    pos -= (fontSize + lineSpace) / fontSize;
                    continue;
                }

                if (encoding && c == '[')
                {
                    int add = NGUITools.ParseSymbol(text, i, mColors);

                    if (add > 0)
                    {
                        // The top of the stack colors all following glyphs.
                        color = mColors[mColors.Count - 1];
                        i += (add - 1);
                        continue;
                    }
                }

                if (c == ' ')
                {
                    start += spaceWidth / fontSize;
                    continue;
                }
                else if (font.GetCharacterInfo(c, out ch, fontSize, fontStyle))
                {
                    Rect uvRect = ch.uv;
                    // Vertical extent uses vert.y and height, horizontal uses vert.x and width,
                    // all divided by ch.size into font-size units.
                    float glyphRealStart = ch.vert.y / ch.size;
                    float glyphRealEnd = glyphRealStart + ch.vert.height / ch.size;
                    float glyphCellStart = ch.vert.x / ch.size;
                    float glyphCellWidth = ch.vert.width / ch.size;
                    float glyphCellEnd = glyphCellStart + glyphCellWidth;

                    // Creating the vertices
                    Vector3 v0 = new Vector3(start + glyphCellStart, pos + glyphRealEnd, 0f);
                    Vector2 u0 = new Vector2(uvRect.x, uvRect.y);

                    Vector3 v1 = new Vector3(start + glyphCellStart, pos + glyphRealStart, 0f);
                    Vector2 u1 = new Vector2(uvRect.x, uvRect.y + uvRect.height);

                    Vector3 v2 = new Vector3(start + glyphCellEnd, pos + glyphRealEnd, 0f);
                    Vector2 u2 = new Vector2(uvRect.x + uvRect.width, uvRect.y);

                    Vector3 v3 = new Vector3(start + glyphCellEnd, pos + glyphRealStart, 0f);
                    Vector2 u3 = new Vector2(uvRect.x + uvRect.width, uvRect.y + uvRect.height);

                    // Advance
                    start += glyphCellEnd;

                    // Add the vertices
                    verts.Add(v3);
                    // Vertices go in v3, v2, v0, v1 order; the UVs below must follow the same
                    // corners.
                    verts.Add(v2);
                    verts.Add(v0);
                    verts.Add(v1);

                    // Flipped glyphs are stored rotated in the atlas, so the UVs for the v2 and v1
                    // corners swap.
                    if (ch.flipped)
                    {
                        uvs.Add(u3);
                        uvs.Add(u1);
                        uvs.Add(u0);
                        uvs.Add(u2);
                    }
                    else
                    {
                        uvs.Add(u3);
                        uvs.Add(u2);
                        uvs.Add(u0);
                        uvs.Add(u1);
                    }

                    // Add the vertex colors
                    cols.Add(color);
                    // One color per vertex keeps cols the same length as verts.
                    cols.Add(color);
                    cols.Add(color);
                    cols.Add(color);
                }
                else if (font.HasCharacter(c))
                {
                    // We don't want to be advancing if we need to rebuild the charactr cache, EVER.
                    shouldNotAdvance = false;
                }
            }

            // The last line has no trailing newline, so it is aligned here; a line with no
            // vertices is skipped.
            if (alignment != Alignment.Left && indexOffset < verts.size)
            {
                Align(verts, indexOffset, alignment, start, lineWidth);
            }
        }
    }
    #endregion

    public override string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
    {
        // Width of the line in pixels
        int maxLineWidth = Mathf.RoundToInt(maxWidth * size);

        // maxWidth is in font-size units. Example: 10 times size 32 gives 320 pixels; under one
        // pixel the text comes back unwrapped.
        if (maxLineWidth < 1)
            return text;

        // Twice the length leaves room for inserted line breaks.
        StringBuilder sb = new StringBuilder(text.Length * 2);

        // Number of characters in the text
        int textLength = text.Length;

        // Width of the current line (in pixels)
        int remainingWidth = maxLineWidth;

        // Last processed character (used to avoid reporting double spaces)
        int previousSpace = 0;

        // Start of the current line within the string
        int currentLineStart = 0;

        // When 'false', only a single line is allowed
        bool wrapLines = maxLineCount != 1;

        // Print the specified character into the buffer
        bool appendToBuffer = true;

        // Current line of text being wrapped
        int linesConsumed = 1;

        // Index of the character being wrapped
        int i = 0;

        // Iterate through the entire line, character by character
        // NOTE: We iterate the entire string because we want to check for line wrapping at every opportunity, as well as if we need to escape out early.
        //   Wrapping via this method also doesn't clip text (but can clip it vertically)
        for (; i < textLength; ++i)
        {
            // Get the specific character we're working with for this iteration
            char currentCharacter = text[i];

            // Check for new lines
            if (currentCharacter == '\n')
            {
                // We are out of available lines
                if (wrapLines == false || linesConsumed == maxLineCount)
                    break;

                // Reset and iterate on passing a new line
                remainingWidth = maxLineWidth;

                // Add manual newlines to the buffer
                if (currentLineStart < i)
                    sb.Append(text.Substring(currentLineStart, i - currentLineStart + 1));
                else
                    sb.Append(currentCharacter);

                // True means no word has been flushed on this line yet, so an overflow has to
                // split mid-word.
                appendToBuffer = true;
                ++linesConsumed;

                // Start on the next line
                currentLineStart = i + 1;
                previousSpace = 0;
            }
            else
            {
                // If this is the first whitespace after a word, flush the word into the buffer
                if (currentCharacter == ' ' && previousSpace != ' ' && currentLineStart < i)
                {
                    // Keep all letters minus the whitespace
                    sb.Append(text.Substring(currentLineStart, i - currentLineStart + 1));

                    // We are still going to be held to the same hard whitespace rules
                    appendToBuffer = false;

                    // Line starts at the next letter
                    currentLineStart = i + 1;

                    // We have space to write back to (i.e. a whitespace or re-start)
                    previousSpace = currentCharacter;
                }

                // If we're processing symbols, check for color codes
                if (encoding && currentCharacter == '[' && (i + 2 < textLength))
                {
                    // Handle [-], can decrement 2 more, as our for loop increments too
                    if (text[i + 1] == '-' && text[i + 2] == ']')
                    {
                        // [-] takes no width; adding 2 plus the loop step passes all three
                        // characters.
                        i += 2;
                        continue;
                    }
                    // Handle 2 forms of [RRGGBBAA]
                    else if (i + 7 < textLength && text[i + 7] == ']' &&
                        NGUITools.EncodeColor(NGUITools.ParseColor(text, i + 1)) == text.Substring(i + 1, 6).ToUpper())
                    {
                        // Only a tag whose six characters survive a parse-and-encode round trip
                        // counts; tags stay in the output but take no width.
                        i += 7;
                        continue;
                    }
                }

                // Character width
                int characterWidth = 0;

                // Get the individual character
                CharacterInfo characterInfo;

                if (font.GetCharacterInfo(currentCharacter, out characterInfo, fontSize, fontStyle))
                {
                    // Width here is in pixels, truncated to an int, unlike the font-size units in
                    // Print.
                    characterWidth += (int)(characterInfo.vert.x + characterInfo.vert.width);
                }
                else if (currentCharacter == ' ') // If the current character is a space, quasi support it
                {
                    // spaceWidth is used only when the font has no info for the space character.
                    characterWidth = (int)spaceWidth;
                }
                else
                {
                    // Characters not yet in the texture take no width but are still copied with
                    // the surrounding text.
                    continue;
                }

                // Subtract and reiterate on the next character
                remainingWidth -= characterWidth;

                // We're out of space on our line, meaning we didn't find a whitespace to wrap to
                if (remainingWidth < 0)
                {
                    // If we don't have a whitespace character to split on, split before this current character
                    if (appendToBuffer || wrapLines == false || linesConsumed == maxLineCount)
                    {
                        // Don't print out whitespace, as this word couldn't fit on a line entirely
                        sb.Append(text.Substring(currentLineStart, Mathf.Max(0, i - currentLineStart)));

                        // On the last allowed line the text up to this character is kept and the
                        // rest is dropped.
                        if (wrapLines == false || linesConsumed == maxLineCount)
                        {
                            // We just barely fit the last word
                            currentLineStart = i;
                            break;
                        }

                        // Fix it up - so we DIDN'T print this character and it starts on the next line
                        UIFont.EndLine(ref sb);
                        appendToBuffer = true;
                        ++linesConsumed;

                        // If the current character doesn't fit on this line, avoid line breaking and go to the next one
                        if (currentCharacter == ' ')
                        {
                            // An overflowing space is dropped and the next line starts after it;
                            // any other character opens the next line with its width already
                            // charged.
                            currentLineStart = i + 1;
                            remainingWidth = maxLineWidth;
                        }
                        else
                        {
                            currentLineStart = i;
                            remainingWidth = maxLineWidth - characterWidth;
                        }

                        previousSpace = 0;
                    }
                    else
                    {
                        // Find the start of the next line, which will be past the space we're currently processing
                        while (currentLineStart < textLength && text[currentLineStart] == ' ')
                            ++currentLineStart;

                        // Set iterators and nulled space flags to force a line break in the next character
                        appendToBuffer = true;
                        remainingWidth = maxLineWidth;
                        // Rewind so the loop re-measures the unflushed word, minus its leading
                        // spaces, on the new line.
                        i = currentLineStart - 1;
                        previousSpace = 0;

                        // Out of lines: i now sits before currentLineStart, so the tail append
                        // below adds nothing and the word is dropped.
                        if (wrapLines == false || linesConsumed == maxLineCount)
                            break;

                        ++linesConsumed;
                        UIFont.EndLine(ref sb);
                        continue;
                    }
                }
                else
                {
                    // The character fits on the current line - append
                    previousSpace = currentCharacter;
                }
            }
        }

        // Appends whatever follows the last flush, without a line break.
        if (currentLineStart < i)
        {
            // We ran out of lines - append the rest of the line
            sb.Append(text.Substring(currentLineStart, i - currentLineStart));
        }

        return sb.ToString();
    }

    public override string GetEndOfLineThatFits(string text, float maxWidth, bool encoding, SymbolStyle symbolStyle)
    {
        // Nothing is cut; the whole text is returned whatever maxWidth is.
        return text;
    }
}
