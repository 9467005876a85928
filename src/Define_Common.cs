/*
 * Delegate signatures shared for callbacks, plus a left/right enum whose values are the sign of a
 * horizontal direction.
 */
using System;
using UnityEngine;

	public delegate void CommonHandler();
	public delegate void FloatingHandler(float floating);
	public delegate void BooleanHandler(bool boolean);
	public delegate void StringHandler(string text);
	public delegate void LanguageHandler( SystemLanguage language);
	public delegate void UncertainHandler(System.Object[] para);
	public delegate void DataEventHandlerFunction(CEvent e);
	public delegate void EventHandlerFunction();

	public delegate	void	FreezeHandler( int flag, bool freeze );

	/// <summary>
	/// Because right is 1 and left is -1, a cast value can multiply an x offset directly.
	/// </summary>
	public enum	Left_Right
	{
		right = 1,
		left = -1,
	}
