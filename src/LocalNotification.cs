/*
 * Passes local notification scheduling and cancelling through to the Android helper class named in
 * alarmHelperName. Each wrapper opens an AndroidJavaClass in a using block, calls one static Java
 * method with its arguments, and then disposes the reference. The cancel wrappers that make a Java
 * call also call LocalNotificationManager.CancelIOSNotification afterwards. getNotifyEvent and
 * shouldEnterLevel return values read from the Java side, and splitLetters formats letters for
 * message text. LocalNotificationManager chooses which wrapper to call and computes every delay in
 * milliseconds.
 */
using UnityEngine;
using Kakera;
using ZKWCryptoPlayerPrefs;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Bravivio;

/// <summary>
/// Local notification.本機通知的實作
/// </summary>
public class LocalNotification
{
	/// <summary>
	/// The name of the alarm helper.
	/// </summary>
	private static string alarmHelperName = "com.solvario.notify.AlarmHelper";
	
	
	/// <summary>
	/// 設定通知，通知一
	/// </summary>
	public static void setupNotificationNormal1(long delay, string answer, string letters)
	{
		// The using block disposes the Java class reference when the call returns, even if the
		// call throws.
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// answer is the first still-unfound answer of the current level and letters is that
			// level's word shuffled, both chosen in LocalNotificationManager.
			clazz.CallStatic("setupNormalNotify1", delay, answer, letters);
		}
	}
	
	
	/// <summary>
	/// 取消通知，通知一
	/// </summary>
	public static void cancelNotificationNormal1()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			clazz.CallStatic("cancelNormalNotify1");
		}

		// Runs only after the Android cancel call returns without throwing.
		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 設定通知，通知二
	/// </summary>
	public static void setupNotificationNormal2(long delay, int current, int total)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// current is the unlocked level index and total is the section's level count; it is
			// sent once current/total reaches 0.65.
			clazz.CallStatic("setupNormalNotify2", delay, current, total);
		}
	}
	
	
	/// <summary>
	/// 取消通知，通知二
	/// </summary>
	public static void cancelNotificationNormal2()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			clazz.CallStatic("cancelNormalNotify2");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 設定通知，通知三
	/// </summary>
	public static void setupNotificationNormal3(long delay)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// Takes only the delay; the caller picks this notification when the coin balance is
			// under 60.
			clazz.CallStatic("setupNormalNotify3", delay);
		}
	}
	
	
	/// <summary>
	/// 取消通知，通知三
	/// </summary>
	public static void cancelNotificationNormal3()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			clazz.CallStatic("cancelNormalNotify3");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 設定通知，通知四
	/// </summary>
	public static void setupNotificationNormal4(long delay, string letters)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// letters is the shuffled word of the current level, and no answer is sent.
			clazz.CallStatic("setupNormalNotify4", delay, letters);
		}
	}
	
	
	/// <summary>
	/// 取消通知，通知四
	/// </summary>
	public static void cancelNotificationNormal4()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			clazz.CallStatic("cancelNormalNotify4");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 取消General通知
	/// </summary>
	public static void cancelAllNotificationNormal()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// Cancels all normal notifications with a single Java call instead of the four
			// separate cancels.
			clazz.CallStatic("cancelAllNormalNotify");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 設定通知，通知五
	/// </summary>
	public static void setupNotificationImportant1(long delay)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// Takes only the delay; the caller picks it when the coin balance is under 60.
			clazz.CallStatic("setupImportantNotify1", delay);
		}
	}
	
	
	/// <summary>
	/// 取消通知，通知五
	/// </summary>
	public static void cancelNotificationImportant1()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			clazz.CallStatic("cancelImportantNotify1");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 設定通知，通知六
	/// </summary>
	public static void setupNotificationImportant2(long delay, string hint, string letters)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// hint is the first still-unfound answer and letters is the shuffled level word.
			clazz.CallStatic("setupImportantNotify2", delay, hint, letters);
		}
	}
	
	/// <summary>
	/// 取消通知，通知六
	/// </summary>
	public static void cancelNotificationImportant2()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			clazz.CallStatic("cancelImportantNotify2");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 設置通知:Challenge
	/// </summary>
	public static void setupNotificationChallenge(long delay)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// The caller skips this call when the computed delay is zero.
			clazz.CallStatic("setupChallengeNotify", delay);
		}
	}
	
	
	/// <summary>
	/// 取消通知:Challenge
	/// </summary>
	public static void cancelNotificationChallenge()
	{
	}
	
	
	/// <summary>
	/// 設置通知:Regular
	/// </summary>
	public static void setupNotificationRegular(long delay, string content)
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// content is one of the seven regular message strings; one update can call this up to
			// 14 times.
			clazz.CallStatic("setupRegularNotify", delay, content);
		}
	}
	
	
	/// <summary>
	/// 取消通知:Regular
	/// </summary>
	public static void cancelNotificationRegular()
	{
	}


	/// <summary>
	/// 取消Important通知
	/// </summary>
	public static void cancelAllNotificationImportant()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// Cancels all important notifications with a single Java call.
			clazz.CallStatic("cancelAllImportantNotify");
		}

		LocalNotificationManager.CancelIOSNotification ();
	}
	
	
	/// <summary>
	/// 取得剛剛通知事件
	/// </summary>
	/// <returns>The notify event.</returns>
	public static string getNotifyEvent()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// Value of the Java method getEventStringAndClear, which
			// LocalNotificationManager.getNotifyEvent parses as a JSON array of type/result
			// objects and treats null or empty as no events.
			string retval = clazz.CallStatic<string>("getEventStringAndClear");
			
			return retval;
		}
	}
	
	
	/// <summary>
	/// 取得是否該進入關卡
	/// </summary>
	/// <returns><c>true</c> if should enter level; otherwise, <c>false</c>.</returns>
	public static bool shouldEnterLevel()
	{
		using (AndroidJavaClass clazz = new AndroidJavaClass(alarmHelperName))
		{
			// Value of the Java method getShouldEnterLevelAnClear;
			// LocalNotificationManager.ShouldEnterLevel turns an exception here into false.
			bool retval = clazz.CallStatic<bool>("getShouldEnterLevelAnClear");
			
			return retval;
		}
	}

	
	/// <summary>
	/// Quotes each letter and joins them with single spaces, for example "tca" becomes "'t' 'c'
	/// 'a'". An empty string gives an empty result, and null throws on Length.
	/// </summary>
	public static string splitLetters(string letters)
	{
		//分開字母
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		for (int index = 0; index < letters.Length; index++) 
		{
			// letters[index] is a char, and string concatenation inserts it between the quotes.
			builder.Append("'" + letters[index] + "'");
			// The space is added only between letters, so the result has no trailing space.
			if (index < letters.Length - 1) 
			{
				builder.Append(" ");
			}
		}
		// Callers use the result inside regular notification text.
		return builder.ToString();
	}
}
