/*
 * Holds one FontChar together with a Vector2 position.
 */
using UnityEngine;

public class cChar_Line_Data {
	public FontChar FontChar;
	public Vector2 Pos;
}
