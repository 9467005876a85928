/*
 * Enums for Android activity result codes, numbered as on Android (OK is -1), plus dialog
 * outcomes.
 */
using System.Xml.Serialization;

public enum AdroidActivityResultCodes
{
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
}

	public enum AndroidDialogResult
	{
		YES = 0,
		NO = 1,
		RATED = 2,
		REMIND = 3,
		DECLINED = 4,
		CLOSED = 5
	}
