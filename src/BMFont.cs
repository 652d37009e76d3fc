using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that acts as a glyph definition.
/// </summary>

[System.Serializable]
public class BMGlyph
{
	public int index;
	public int x, y, width, height;
	public int offsetX, offsetY;
	public int advance;
	public int channel;
	
	/// <summary>
	/// Kerning information is stored in sequential pairs. Even values are character ids, odd ones are the amount.
	/// </summary>
	
	public List<int> kerning = null;
	
	/// <summary>
	/// Returns the offset to be used when drawing the specified character.
	/// </summary>
	
	public int GetKerning (int previousChar)
	{
		if (kerning != null && previousChar != 0)
		{
			// Stepping by 2 always lands on a character id. The list must hold whole pairs. A
			// previousChar of 0 always gives 0.
			for (int i = 0, imax = kerning.Count; i < imax; i += 2)
			{
				if (kerning[i] == previousChar)
				{
					return kerning[i + 1];
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Amount the specified kerning entry.
	/// </summary>
	
	public void SetKerning (int previousChar, int amount)
	{
		// The list is created on first use. A repeated id overwrites its amount instead of adding
		// a second pair.
		if (kerning == null) kerning = new List<int>();
		
		for (int i = 0; i < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}
		
		kerning.Add(previousChar);
		kerning.Add(amount);
	}
	
	/// <summary>
	/// Trim the glyph using the specified padding. Both min and max are inclusive.
	/// </summary>

	public void Trim (int xMin, int yMin, int xMax, int yMax)
	{
		// The far edges are taken before the near trim moves x and y. Example: x=2, width=10,
		// xMin=4, xMax=10 gives x=4, offsetX+2, width 8, then width 6.
		int x1 = x + width;
		int y1 = y + height;

		if (x < xMin)
		{
			int offset = xMin - x;
			x += offset;
			width -= offset;
			offsetX += offset;
		}

		if (y < yMin)
		{
			int offset = yMin - y;
			y += offset;
			height -= offset;
			offsetY += offset;
		}

		if (x1 > xMax) width  -= x1 - xMax;
		if (y1 > yMax) height -= y1 - yMax;
	}
}

public class MyFont : MonoBehaviour
{
    //font资源准备的font
    public Font m_myFont;
    public TextAsset m_data;


    BMFont mbFont = new BMFont();
	
	void Start()
	{
        //读取生成的font坐标信息
        BMFontReader.Load(mbFont, m_data.name, m_data.bytes);
        
        // One entry per glyph. This replaces the font's whole characterInfo array.
        CharacterInfo[] characterInfo = new CharacterInfo[mbFont.glyphs.Count];

        for (int i = 0; i < mbFont.glyphs.Count; i++)
        {
          BMGlyph bmInfo = mbFont.glyphs[i];
          CharacterInfo info = new CharacterInfo(); 
        
          info.index = bmInfo.index;
          info.uv.x = (float)bmInfo.x / (float)mbFont.texWidth;
          // BMFont y runs down from the top while Unity UVs start bottom-left. So v is flipped and
          // the height is negative. y=0 on a 256 texture gives uv.y 1.
          info.uv.y = 1 - (float)bmInfo.y / (float)mbFont.texHeight;
          info.uv.width = (float)bmInfo.width / (float)mbFont.texWidth;
          // The -1f forces float division.
          info.uv.height = -1f * bmInfo.height / mbFont.texHeight;
          info.vert.x = bmInfo.offsetX;
          // offsetY is not applied; every glyph sits at y 0.
          info.vert.y = 0;
          info.vert.width = bmInfo.width;
          info.vert.height = bmInfo.height;

          info.width = bmInfo.advance;
        
          characterInfo[i] = info;
        }
        //赋值列表
        m_myFont.characterInfo = characterInfo;

    }
}
