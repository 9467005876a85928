/*
 * Profile image sizes with explicit values 0 to 3, starting with large.
 */
using System.Xml.Serialization;

public enum FacebookProfileImageSize
{
	large = 0,
	normal = 1,
	small = 2,
	square = 3
}
