using System.Xml.Serialization;

/// <summary>
/// The "common" element of an XML bitmap font. The atlas size is a float so glyph UVs divide
/// without integer truncation.
/// </summary>
[System.Serializable]
public class FontCommon
{
	[XmlAttribute("lineHeight")]
	public float LineHeight { get; set; }

	[XmlAttribute("scaleW")]
	public float ScaleW { get; set; }

	[XmlAttribute("scaleH")]
	public float ScaleH { get; set; }
}
