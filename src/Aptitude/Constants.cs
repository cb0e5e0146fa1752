/*
 * Holds the user-facing message strings for sign-up validation, password changes, network warnings
 * and room access, as static fields that other classes read when showing popups. They are mutable
 * static fields, not consts. The slow-connection text embeds Application.productName, so it is
 * built when the class is first initialized.
 */
using UnityEngine;

namespace Aptitude
{
	public class Constants
	{
		//SignUP Messages
		public static string SIGNUP_EMPTY_USERNAME = "Please Enter Username";
		public static string SIGNUP_INVALID_DOB = "Enter valid Date of Birth";
		public static string SIGNUP_EMPTY_EMAIL = "Email should not be empty";
		public static string SIGNUP_INVALID_EMAIL = "Enter valid Email";
		public static string SIGNUP_LOGGING_IN = "Logging In.....";

		//Change Password
		public static string PASSWORD_CHANGED_MSG = "Your password has been changed SUCCESSFULLY!";
		public static string PASSWORD_CHANGED_INVALID = "Please check your current password!";
		public static string PASSWORD_CHANGED_CONF_INVALID = "Confirm password is not same as current password!";
		public static string PASSWORD_CHANGED_EMPTY = "Password can't be empty!";

		//Network Settings
		public static string SLOW_CONNECTION = "Slow Internet Connectivity. Playing " + Application.productName + " is not recommended on this connection";
		/// <summary>
		/// Short alert text that GameController shows when a "bet_not_saved" response arrives.
		/// </summary>
		public static string SLOW_CONNECTION_1 = "Slow Network Connection";

		//Room Management
		public static string NOT_AUTHORIZED = "You are not authorized to join this room...";
		internal static string UNABLE_TO_CONNECT_SERVER = "Unable to connect server...";
	}
}
