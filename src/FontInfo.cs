using System.Xml.Serialization;

/// <summary>
/// The "info" element of an XML bitmap font; only the face and size are read.
/// </summary>
[System.Serializable]
public class FontInfo
{
	[XmlAttribute("face")]
	public string Face { get; set; }

	[XmlAttribute("size")]
	public int Size { get; set; }
}
