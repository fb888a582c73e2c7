/*
 * Asset holding font replacement maps; FontMap.ShouldChangeFont returns true only for a non-null
 * font found in its old-font list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FontMap
{
	public Font        m_newFont = null;
	public List<Font>  m_oldFonts = new List<Font>();


	public bool ShouldChangeFont(Font font)
	{
		if (font == null)
		{
			return false;
		}

		return m_oldFonts.Contains(font);
	}
}

public class FontsAsset : ScriptableObject
{
  public FontMap	m_russianFontMap;
	public FontMap	m_russianBoldFontMap;
}
