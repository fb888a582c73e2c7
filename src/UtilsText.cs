/*
 * Provides text helpers for TextMesh labels and localised strings. ScaleTextToFit shrinks a mesh's
 * x and y scale to fit a box by measuring its renderer bounds. WrapText rebuilds the text word by
 * word, measuring after each word, and calls ScaleTextToFit for near misses and again at the end.
 * Other helpers compare strings ignoring case, trim text with an ellipsis, and replace characters
 * outside the basic and supplemental Latin ranges with a rectangle glyph. The static constructor
 * loads the loading-hint and font assets from Resources once; a failed load is logged and the
 * getters then return null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System;

public static class UtilsText
{
    //----------------------------------------------------------------------
    public static readonly float m_scaleRate = 0.05f;
    /// <summary>
    /// The hex parses give 0 to 126 for the basic Latin range and 192 to 255 for the supplemental
    /// one, so codes 127 to 191 fall outside both.
    /// </summary>
    public static readonly int m_basicLatinUnicodeMin = int.Parse("0000", System.Globalization.NumberStyles.HexNumber);
    public static readonly int m_basicLatinUnicodeMax = int.Parse("007E", System.Globalization.NumberStyles.HexNumber);
    public static readonly int m_suplementalLatinUnicodeMin = int.Parse("00C0", System.Globalization.NumberStyles.HexNumber);
    public static readonly int m_suplementalLatinUnicodeMax = int.Parse("00FF", System.Globalization.NumberStyles.HexNumber);
    /// <summary>
    /// Substituted for each character that ReplaceUnsupportedChar rejects.
    /// </summary>
    public static readonly char m_rectangle = '▯';
    /// <summary>
    /// Separator that WrapText puts between wrapped lines.
    /// </summary>
    public static readonly string m_newLine = "\r\n";
    public static readonly string m_space = "\\s";
    public static readonly string m_line = "\\n";
    public static readonly string m_number = "[n]";
    public static readonly string m_ellipsis = "...";
    /// <summary>
    /// Used by CompareStrings, which makes the comparison culture-invariant and case-insensitive.
    /// </summary>
    public static readonly StringComparison m_stringComparison = StringComparison.InvariantCultureIgnoreCase;

    private static LoadingHintsAsset m_loadingHintsAsset = null;
    private static FontsAsset m_fontsAset = null;

    static UtilsText()
    {
        if (m_loadingHintsAsset == null)
        {
            m_loadingHintsAsset = (LoadingHintsAsset)Resources.Load("Text/LoadingHintsAsset", typeof(LoadingHintsAsset));
            if (m_loadingHintsAsset == null)
            {
                Debug.LogError("Failed to load hints asset container called.");
            }
            else
            {
                // Initialise runs only after a successful load.
                m_loadingHintsAsset.Initialise();
            }
        }

        if (m_fontsAset == null)
        {
            m_fontsAset = (FontsAsset)Resources.Load("Text/FontsAsset", typeof(FontsAsset));
            if (m_fontsAset == null)
            {
                Debug.LogError("Failed to load f asset container called.");
            }
        }
    }

    public static bool CompareStrings(string one, string two)
    {
        // string.Compare treats two nulls as equal, so two null inputs return true, while null
        // against any non-null string returns false.
        if (string.Compare(one, two, m_stringComparison) == 0)
        {
            return true;
        }
        return false;
    }
    public static void ScaleTextToFit(TextMesh textMesh, float width, float height)
    {
        if (textMesh == null)
        {
            return;
        }

        // Sizes come from renderer.bounds, which is in world space, so width and height must be
        // given in world units.
        Renderer renderer = textMesh.GetComponent<Renderer>();
        if (renderer == null)
        {
            return;
        }

        Transform transform = textMesh.transform;

        //get the final size
        float sizeWidth = renderer.bounds.size.x;
        float sizeHeight = renderer.bounds.size.y;

        Vector3 scaleDefault = transform.localScale;
        float sizeHeightDefault = sizeHeight;

        // Width is fitted first; for example, bounds 4 wide against a width of 2 halve the x and y
        // scale.
        if (sizeWidth >= width)
        {
            transform.localScale = GetScale(scaleDefault, sizeWidth, width);

            //get the final size
            sizeWidth = renderer.bounds.size.x;
            sizeHeight = renderer.bounds.size.y;
        }
        // This branch scales from scaleDefault and the original height, so when it runs it
        // replaces the width result instead of compounding it; an original height of 1 against a
        // height of 0.5 halves the original scale.
        if (sizeHeight >= height)
        {
            transform.localScale = GetScale(scaleDefault, sizeHeightDefault, height);

            //get the final size
            sizeWidth = renderer.bounds.size.x;
            sizeHeight = renderer.bounds.size.y;
        }
    }
    /// <summary>
    /// Scales x and y by requiredSize/originalSize through a percentage: original 4 and required 2
    /// give a multiplier of 50, so an x of 1.0 becomes 0.5. z is left unchanged.
    /// </summary>
    private static Vector3 GetScale(Vector3 scale, float originalSize, float requiredSize)
    {
        float multiplier = (requiredSize * 100.0f / originalSize);

        scale.x = (multiplier * scale.x) / 100.0f;
        scale.y = (multiplier * scale.y) / 100.0f;
        return scale;
    }
    public static void WrapText(TextMesh textMesh, float width, float height, float wrapScaleWidth)
    {
        if (textMesh == null)
        {
            return;
        }

        Renderer renderer = textMesh.GetComponent<Renderer>();
        if (renderer == null)
        {
            return;
        }

        //get the final size
        float sizeWidth = renderer.bounds.size.x;
        float sizeHeight = renderer.bounds.size.y;

        // Text that already fits is left untouched, including its scale.
        if ((sizeWidth <= width) && (sizeHeight <= height))
        {
            return;
        }
        //---------------------------
        //split by spaces
        string[] strings = textMesh.text.Split(' ');

        //reset the text - we're going to add back in repositioned
        textMesh.text = string.Empty;

        //capture the wrapped lines.
        List<string> newLines = new List<string>();

        //and re-add the text to the container overwired in spaced version
        foreach (string addition in strings)
        {
            // lastValue is the text before this word was added, which is the line to emit if the
            // word overflows.
            string lastValue = textMesh.text;
            if (lastValue == string.Empty)
            {
                textMesh.text = addition;
                lastValue = addition;
            }
            else
            {
                textMesh.text += string.Format(" {0}", addition);
            }

            // On overflow the previous line is stored and stripped from the text, leaving the new
            // word to start the next line; a first word that is already too wide becomes a line on
            // its own.
            if (renderer.bounds.size.x > width)
            {
                // A positive wrapScaleWidth lets a small overflow be absorbed by shrinking instead
                // of wrapping: width 2.0, measured 2.03 and wrapScaleWidth 0.1 give a difference
                // of 0.03, so ScaleTextToFit is tried.
                if (wrapScaleWidth > 0.0f)
                {
                    //figure out how much larger this is than required
                    float difference = renderer.bounds.size.x - width;
                    if (difference < wrapScaleWidth)
                    {
                        //rescale again
                        ScaleTextToFit(textMesh, width, height);

                        //round and check sizes

                        float boundsSize = Mathf.Round(renderer.bounds.size.x * 100.0f) / 100.0f;
                        // Both widths are rounded to two decimals; if the shrunk text fits, the
                        // word stays on the current line and later words are measured at the new
                        // scale.
                        float requiredWidth = Mathf.Round(width * 100.0f) / 100.0f;
                        if (boundsSize <= requiredWidth)
                        {
                            continue;
                        }
                    }
                }

                //store the last line we had
                newLines.Add(lastValue);

                //and remove the ended from the current line
                textMesh.text = textMesh.text.Replace(lastValue, string.Empty).TrimStart();
            }
        }
        //-------------------------------------------------------------
        //add the last line
        if (textMesh.text != string.Empty)
        {
            // Whatever remains after the loop is the final line.
            newLines.Add(textMesh.text);
        }
        //reset input
        textMesh.text = string.Empty;
        //build the string
        StringBuilder builder = new StringBuilder();
        // Lines are joined with m_newLine, and the result is scaled once more to fit the box.
        foreach (string line in newLines)
        {
            if (builder.Length == 0)
            {
                builder.Append(line);
            }
            else
            {
                builder.Append(string.Format("{0}{1}", m_newLine, line));
            }
        }
        //and assign
        textMesh.text = builder.ToString();

        //and finally rescale
        ScaleTextToFit(textMesh, width, height);
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so inactive texts keep their current content.
    /// </summary>
    public static void DebugShowKeyText()
    {
        //find all text objects
        LocalisedText[] texts = GameObject.FindObjectsOfType<LocalisedText>();

        foreach (LocalisedText text in texts)
        {
            text.SetKeyAsText();
        }
    }

    /// <summary>
    /// Sets the language first so that FormatText on each active LocalisedText picks it up.
    /// </summary>
    public static void DebugTextInLanguage(OnlineService.Languages language)
    {
        //first set the language
        LocalisationManager.DEBUGONLY_SetLanguage(language);

        //and now find wich languages need updating
        LocalisedText[] texts = GameObject.FindObjectsOfType<LocalisedText>();

        foreach (LocalisedText text in texts)
        {
            text.FormatText();
        }
    }
    public static FontsAsset GetFontAsset()
    {
        return m_fontsAset;
    }
    public static string TrimWithEllipsis(string text, int maximumLength)
    {
        if (string.IsNullOrEmpty(text) == true)
        {
            return text;
        }

        if (text.Length <= maximumLength)
        {
            return text;
        }
        //-----------------------------------
        StringBuilder builder = new StringBuilder();
        // Keeps characters 0 to maximumLength inclusive, which is maximumLength + 1 characters,
        // then appends the ellipsis: "abcdef" with a maximum of 3 gives "abcd...".
        for (int i = 0; i < text.Length; i++)
        {
            if (i <= maximumLength)
            {
                builder.Append(text[i]);
            }
            else
            {
                builder.Append(m_ellipsis);
                break;
            }
        }
        return builder.ToString();
    }
    public static string ReplaceUnsupportedChar(string text)
    {
        if (string.IsNullOrEmpty(text) == true)
        {
            return text;
        }

        StringBuilder builder = new StringBuilder();
        // Works on UTF-16 code units, so a character outside the Basic Multilingual Plane becomes
        // two rectangles; "café€" gives "café▯".
        for (int i = 0; i < text.Length; i++)
        {
            int unicode = (int)text[i];
            if (IsInLatinUnicodeRange(unicode) == true)
            {
                builder.Append(text[i]);
            }
            else
            {
                builder.Append(m_rectangle);
            }
        }

        return builder.ToString();
    }
    public static bool IsInLatinUnicodeRange(int code)
    {
        if ((code >= m_basicLatinUnicodeMin) && (code <= m_basicLatinUnicodeMax))
        {
            return true;
        }
        if ((code >= m_suplementalLatinUnicodeMin) && (code <= m_suplementalLatinUnicodeMax))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns null when the hints asset failed to load; allowWaves is passed through to the asset.
    /// </summary>
    public static LoadingHint GetRandomLoadingHint(bool allowWaves)
    {
        if (m_loadingHintsAsset == null)
        {
            return null;
        }
        return m_loadingHintsAsset.GetRandomHint(allowWaves);
    }
}
