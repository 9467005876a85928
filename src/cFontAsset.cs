/*
 * Turns an XML font description into plain objects and reuses the result for identical text. The
 * attributes bind a font root with info, common, pages, chars and kernings elements, and each
 * page, char and kerning element becomes one FontPage, FontChar or FontKerning in its list.
 * FontLoader.Load takes the XML text itself, deserializes it with XmlSerializer and caches the
 * FontFile in a static dictionary, so later calls with the same string return the same instance.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
[XmlRoot("font")]
public class FontFile
{
    [XmlElement("info")]
    public FontInfo Info { get; set; }

    [XmlElement("common")]
    public FontCommon Common { get; set; }

    [XmlArray("pages")]
    [XmlArrayItem("page")]
    public List<FontPage> Pages { get; set; }

    [XmlArray("chars")]
    [XmlArrayItem("char")]
    public List<FontChar> Chars { get; set; }

    [XmlArray("kernings")]
    [XmlArrayItem("kerning")]
    public List<FontKerning> Kernings { get; set; }
}

[System.Serializable]
public class FontPage
{
    [XmlAttribute("id")]
    public int ID { get; set; }

    [XmlAttribute("file")]
    public string File { get; set; }
}

[System.Serializable]
public class FontChar
{
    [XmlAttribute("id")]
    public int ID { get; set; }

    [XmlAttribute("x")]
    public int X { get; set; }

    [XmlAttribute("y")]
    public int Y { get; set; }

    [XmlAttribute("width")]
    public float Width { get; set; }

    [XmlAttribute("height")]
    public float Height { get; set; }

    [XmlAttribute("xoffset")]
    public int XOffset { get; set; }

    [XmlAttribute("yoffset")]
    public int YOffset { get; set; }

    [XmlAttribute("xadvance")]
    public int XAdvance { get; set; }

    [XmlAttribute("page")]
    public int Page { get; set; }

    [XmlAttribute("chnl")]
    public int Channel { get; set; }
}

[System.Serializable]
public class FontKerning
{
    [XmlAttribute("first")]
    public int First { get; set; }

    [XmlAttribute("second")]
    public int Second { get; set; }

    [XmlAttribute("amount")]
    public int Amount { get; set; }
}

public class FontLoader
{
    /// <summary>
    /// Keyed by the whole XML text, not a file name; entries are only ever added, so each distinct
    /// text stays cached for the life of the process.
    /// </summary>
    static private Dictionary<string,FontFile> FontFile_Dic = new Dictionary<string,FontFile>();

    static public FontFile Load(string input)
    {     
        if(FontFile_Dic.ContainsKey(input) && FontFile_Dic[input] != null)
        {
            return FontFile_Dic[input];
        }

        var serializer = new XmlSerializer(typeof(FontFile));
        var reader = XmlReader.Create(new System.IO.StringReader(input));
        // Malformed XML makes Deserialize throw, so nothing is cached for that input.
        var result = (FontFile)serializer.Deserialize(reader);

        reader.Close();

        FontFile_Dic.Add(input, result);

        return result;
    }
}
