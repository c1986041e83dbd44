/*
 * Maps a platform server response string to an ErrorCode by substring matching against an ok
 * marker and numbered "Error::" markers.
 */
using UnityEngine;

public static class KaPlatformErrorCode{
	public enum ErrorCode{
		NoError = 0,
		Unknown = 1,
		InvalidInput = 2,
		WrongHash = 3,
		InvalidAppname = 4,
		UserAlreadyExists = 5,
		UserWrongPassword = 6,
		SaveFileDoesNotExist = 7,
		WrongPasswordForSaveFile = 8,
		UserDoesNotExist = 9,
		GiftAlreadyClaimed = 10,
		GiftAlreadySent = 11,
		ConnectionError = 12
	}

	/// <summary>
	/// Checks run in order and the first match wins, so a response containing both "status=ok;;;"
	/// and an error marker yields NoError. Unmatched text yields Unknown, and a null response
	/// throws. For example, text containing "Error::0000012" returns WrongPasswordForSaveFile. No
	/// check here returns ConnectionError.
	/// </summary>
	public static ErrorCode GetErrorCode(string response){
		if (response.Contains ("status=ok;;;")) {
			return ErrorCode.NoError;
		}
		if (response.Contains ("Error::0000001")) {
			return ErrorCode.Unknown;
		}
		if (response.Contains ("Error::0000002")) {
			return ErrorCode.InvalidInput;
		}
		if (response.Contains ("Error::0000003")) {
			return ErrorCode.WrongHash;
		}
		if (response.Contains ("Error::0000004")) {
			return ErrorCode.InvalidAppname;
		}
		if (response.Contains ("Error::0000005")) {
			return ErrorCode.UserAlreadyExists;
		}
		if (response.Contains ("Error::0000006")) {
			return ErrorCode.UserWrongPassword;
		}
		if (response.Contains ("Error::0000011")) {
			return ErrorCode.SaveFileDoesNotExist;
		}
		if (response.Contains ("Error::0000012")) {
			return ErrorCode.WrongPasswordForSaveFile;
		}
		if (response.Contains ("Error::0000013")) {
			return ErrorCode.UserDoesNotExist;
		}
		if (response.Contains ("Error::0000101")) {
			return ErrorCode.GiftAlreadyClaimed;
		}
		if (response.Contains ("Error::0000102")) {
			return ErrorCode.GiftAlreadySent;
		}
		return ErrorCode.Unknown;
	}
}
