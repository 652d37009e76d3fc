// Stand-in for the bitmap-font reader the game's MyFont uses (BMFont and BMFontReader): it parses
// the text form of a bitmap-font descriptor (common, char and kerning lines) into the game's own
// BMGlyph entries, so it is compiled into the game's assembly (see Game.csproj).
using System.Collections.Generic;
using System.Text;

public class BMFont
{
    readonly List<BMGlyph> glyphList = new List<BMGlyph>();

    public int texWidth { get; internal set; }
    public int texHeight { get; internal set; }
    public List<BMGlyph> glyphs { get { return glyphList; } }

    internal BMGlyph GetGlyph(int index)
    {
        BMGlyph g = glyphList.Find(x => x.index == index);
        if (g == null)
        {
            g = new BMGlyph { index = index };
            glyphList.Add(g);
        }
        return g;
    }
}

public static class BMFontReader
{
    public static void Load(BMFont font, string name, byte[] bytes)
    {
        foreach (string raw in Encoding.UTF8.GetString(bytes).Split('\n'))
        {
            string line = raw.Trim();
            int space = line.IndexOf(' ');
            if (space < 0) continue;
            Dictionary<string, int> values = Values(line.Substring(space + 1));
            switch (line.Substring(0, space))
            {
                case "common":
                    font.texWidth = Get(values, "scaleW");
                    font.texHeight = Get(values, "scaleH");
                    break;
                case "char":
                    BMGlyph g = font.GetGlyph(Get(values, "id"));
                    g.x = Get(values, "x");
                    g.y = Get(values, "y");
                    g.width = Get(values, "width");
                    g.height = Get(values, "height");
                    g.offsetX = Get(values, "xoffset");
                    g.offsetY = Get(values, "yoffset");
                    g.advance = Get(values, "xadvance");
                    g.channel = Get(values, "chnl");
                    break;
                case "kerning":
                    font.GetGlyph(Get(values, "second")).SetKerning(Get(values, "first"), Get(values, "amount"));
                    break;
            }
        }
    }

    static int Get(Dictionary<string, int> values, string key)
    {
        int v;
        return values.TryGetValue(key, out v) ? v : 0;
    }

    /// <summary>The key=value pairs of a line whose values are numbers; others are skipped.</summary>
    static Dictionary<string, int> Values(string rest)
    {
        Dictionary<string, int> values = new Dictionary<string, int>();
        foreach (string part in rest.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = part.IndexOf('=');
            int v;
            if (eq > 0 && int.TryParse(part.Substring(eq + 1), out v)) values[part.Substring(0, eq)] = v;
        }
        return values;
    }
}
