/*
 * Chooses which local notification to schedule from the player's progress, coin balance and
 * notification settings read through CombineDataUtils, then hands the result to LocalNotification.
 * updateNotificationNormal and updateNotificationImportant each schedule at most one message and
 * return the NotifyType chosen, or None when notifications are disabled, the switch is off or a
 * lookup fails. updateNotificationRegular schedules a week of daily messages for each enabled time
 * slot. updateNotificationChallenge schedules at most one reminder and skips days on which the
 * challenge was already entered. Every delay is computed in hours and returned in milliseconds. On
 * the reading side, getNotifyEvent parses events reported by the Java helper and LogNotifyEvent
 * sends each one to FacebookUtil.LogAppEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Kakera;
using ZKWCryptoPlayerPrefs;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Bravivio;


/// <summary>
/// Local notification manager.
/// </summary>
public class LocalNotificationManager
{
	/// <summary>
	/// The coin limit.
	/// </summary>
	public const int COIN_LIMIT = 60;


	/// <summary>
	/// The section ratio.
	/// </summary>
	public const float SECTION_RATIO = 0.65f;
	
	
	/// <summary>
	/// The one sencod.
	/// </summary>
	private const long ONE_SENCOD = 1000L;
	
	
	/// <summary>
	/// The one minute.
	/// </summary>
	private const long ONE_MINUTE = 60 * ONE_SENCOD;
	
	
	/// <summary>
	/// The one hour.
	/// </summary>
	private const long ONE_HOUR = 60 * ONE_MINUTE;


	/// <summary>
	/// Called by the LocalNotification cancel wrappers after their Android calls.
	/// </summary>
	public static void CancelIOSNotification()
	{
	}


	/// <summary>
	/// Updates the notification normal.
	/// </summary>
	public static NotifyType updateNotificationNormal()
	{
		// The global notification flag is checked first; when it is off, nothing is scheduled or
		// cancelled and None is returned.
		if (!CUtils.isNotificationEnable()) 
		{
			Debug.Log("NotificationNormal:disable");
			return NotifyType.None;
		} 
		else 
		{
			// This setting supplies the switch, plus the frequency, starttime and endtime that
			// detemineNotificationDelay reads.
			CombineDataInfo.NotificationSetting notificationNormal = CombineDataUtils.getSettingNotifycationNormal();
			if (!notificationNormal.isSwitcherOn()) 
			{
				Debug.Log("NotificationNormal:switcher is off");
				return NotifyType.None;
			} 
			else 
			{
				//計算下個通知的時間
				long delay = detemineNotificationDelay(notificationNormal);
				// Players with fewer than four levels played in total get notification 1; everyone
				// else goes to the choice among notifications 2, 3 and 4.
				if (Prefs.levelInTotal < 4) 
				{
					//通知1
					try 
					{
						// Looks up the current level by the unlocked world, subworld and level
						// indexes; an out-of-range index or a null anywhere throws, the catch
						// returns None, and nothing is scheduled.
						SubSection ss = Utils.getWordList().chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld].subsection[Prefs.unlockedLevel];
						String answer = ss.answers;
						// Shuffles the level word so the notification shows its letters in random
						// order.
						String letters = RandomWord(ss.word);
						// The level's answers are stored as one comma-separated string.
						List<String> answerlist = CUtils.BuildListFromString<string>(answer, ',');
						string[] currentProgress = WordRegion.GetLevelProgress();
						// Takes answers not yet found, or all of them when progress does not line
						// up; an empty list makes [0] throw, which is caught.
						List<String> allSubsectionAns = findUnusedAnswerList(answerlist, currentProgress);
						LocalNotification.setupNotificationNormal1(delay, allSubsectionAns[0], letters);
						
						return NotifyType.Normal_1;
					}
					catch (Exception e)
					{
						Debug.LogWarning(e);
						return NotifyType.None;
					}
				} 
				else 
				{
				
					// These defaults leave isValidSection false if the lookup throws, so
					// notification 2 cannot be chosen on bad data.
					int sectionCurrent = 0;
					int sectionTotal = 0;
					bool isValidSection = false;
					try 
					{
						Section section = Utils.getWordList().chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld];
						sectionCurrent = Prefs.unlockedLevel;
						sectionTotal = section.subsection.Count;
						// A zero total is excluded because the float ratio below would become
						// infinity and pass the 0.65 test.
						if (sectionTotal != 0)
						{
							isValidSection = true;
						}
					} 
					catch (Exception e)
					{
						Debug.LogWarning(e);
					}
					// Example: a 20-level section at unlocked level 13 gives 0.65 and notification
					// 2, while level 12 gives 0.6 and falls through to the coin check.
					if (isValidSection && (float)sectionCurrent / (float)sectionTotal >= SECTION_RATIO) 
					{
						//通知2
						LocalNotification.setupNotificationNormal2(delay, sectionCurrent, sectionTotal);
						
						return NotifyType.Normal_2;
					} 
					else if (CurrencyController.GetBalance() < COIN_LIMIT) 
					{
						//通知3
						LocalNotification.setupNotificationNormal3(delay);
						
						return NotifyType.Normal_3;
					} 
					else 
					{
						//通知4
						try 
						{
							// Notification 4 sends the shuffled letters and no answer; if this
							// throws, control reaches the None return at the end.
							SubSection ss = Utils.getWordList().chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld].subsection[Prefs.unlockedLevel];
							String letters = RandomWord(ss.word);
							LocalNotification.setupNotificationNormal4(delay, letters);
							
							return NotifyType.Normal_4;
						} 
						catch (Exception e)
						{
							Debug.LogWarning(e);
						}
					}
				}

			}
		}
		// Reached only when the notification 4 lookup throws.
		return NotifyType.None;
	}
	
	
	/// <summary>
	/// Updates the notification regular:全體一起通知，Android部分就直接用了
	/// </summary>
	public static void updateNotificationRegular()
	{
		// With notifications disabled, returns without scheduling anything.
		if (!CUtils.isNotificationEnable()) 
		{
			return;
		} 
		else 
		{
			CombineDataInfo.NotificationSettingNew notificationRegular = CombineDataUtils.getSettingNotifycationRegular();
			// Returns unless at least one of the two time slots, X or Y, is switched on.
			if (!notificationRegular.isSwitcherXOn() && !notificationRegular.isSwitcherYOn()) 
			{
				return;
			} 
			else 
			{
				string contentX = "A big reward 💰💰💰 awaits you, come and spin.";
				string contentY = "✨ A new daily challenge ✨ is ready for you! Challenge it now!";
				// Example: with dailyChallengeLevel 10, players at level 9 or below get the
				// message naming level 10 as the unlock point instead of the challenge invite.
				if (Prefs.levelInTotal <= CombineDataUtils.getSettingsUserPath().dailyChallengeLevel - 1) 
				{
					contentY = string.Format("Want more fun? ✨ Daily Challenge ✨ will be unlocked after level {0}, Come to unlock it.", CombineDataUtils.getSettingsUserPath().dailyChallengeLevel);
				}
				
				int sectionCurrent = 0;
				int sectionTotal = 0;
				bool isValidSection = false;
				try 
				{
					Section section = Utils.getWordList().chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld];
					sectionCurrent = Prefs.unlockedLevel;
					sectionTotal = section.subsection.Count;
					if (sectionTotal != 0)
					{
						isValidSection = true;
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning(e);
				}
				string contentN = string.Empty;
				
				// Uses the same 0.65 section test as updateNotificationNormal to pick a
				// reward-progress message.
				if (isValidSection && (float)sectionCurrent / (float)sectionTotal >= SECTION_RATIO) 
				{
					string result = "Only {0} {1} to get the reward 💰💰💰, finish it now!";
					// Example: 20 levels with 15 unlocked gives "Only 5 levels", and a difference
					// of 1 uses the singular "level".
					int diff = sectionTotal - sectionCurrent;
					if (diff > 1) 
					{
						contentN = string.Format(result, diff, "levels");
					} 
					else 
					{
						contentN = string.Format(result, diff, "level");
					}

				} 
				else 
				{
					//顯示字母與答案
					SubSection ss = Utils.getWordList().chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld].subsection[Prefs.unlockedLevel];
					string answer = ss.answers;
					String letters = RandomWord(ss.word);
					List<String> answerlist = CUtils.BuildListFromString<string>(answer, ',');
					string[] currentProgress = WordRegion.GetLevelProgress();
					List<String> allSubsectionAns = findUnusedAnswerList(answerlist, currentProgress);
					
					string splitedLetters = LocalNotification.splitLetters(letters);
					
					// [0] requires at least one answer; findUnusedAnswerList returns the full list
					// when no answer qualifies.
					string firstAnswer = allSubsectionAns[0];
					int length = firstAnswer.Length;
					string first2 = string.Empty;
					string remains = string.Empty;
					// Example: "apple" shows as "ap❔❔❔", one mark per hidden letter; answers of
					// two letters or fewer are shown whole with no marks.
					if (length > 2) 
					{
						first2 = firstAnswer.Substring(0, 2);
						for (int i = 0; i < length - 2; i++) 
						{
							remains = remains + "❔";
						}
					} 
					else 
					{
						first2 = firstAnswer;
					}
					
					contentN = string.Format("Stuck on {0}🤔? Try word '{1}{2}'", splitedLetters, first2, remains);
				}
				
				string contentZ = "Tired 😴 ? Take a break with Word Zoo ☕ !";
				
				// Seven entries at indexes 0 to 6, in the order X, Y, N, Z, X, Y, N, so X, Y and N
				// each appear twice and Z once.
				List<string> contentAll = new List<string>();
				contentAll.Add(contentX);
				contentAll.Add(contentY);
				contentAll.Add(contentN);
				contentAll.Add(contentZ);
				contentAll.Add(contentX);
				contentAll.Add(contentY);
				contentAll.Add(contentN);
				
				if (notificationRegular.isSwitcherXOn()) 
				{
					//設定接下來七天的
					int[] randomArray = GetRandomArray(7, 0, 6);
					for (int i = 0; i < randomArray.Length; i++) 
					{ 
						// Day i+1 starts at 24*(i+1) hours and type 0 aligns it to the timeX hour;
						// for example, i=0 targets timeX tomorrow.
						long d = detemineRegularNotificationDelay(notificationRegular, 24 * (i + 1), 0);// 24 hours + d;
						LocalNotification.setupNotificationRegular(d, contentAll[randomArray[i]]);
					}
				}
				
				if (notificationRegular.isSwitcherYOn()) 
				{
					//設定接下來七天的
					int[] randomArray = GetRandomArray(7, 0, 6);
					for (int i = 0; i < randomArray.Length; i++) 
					{ 
						// Type 1 aligns to timeY; with both switches on, 14 notifications are
						// scheduled, each slot with its own random order.
						long d = detemineRegularNotificationDelay(notificationRegular, 24 * (i + 1), 1);// 24 hours + d;
						LocalNotification.setupNotificationRegular(d, contentAll[randomArray[i]]);
					}
				}
			}
		}
	}
    /// <summary>
    /// Returns Number distinct integers from minNum to maxNum inclusive, in random order. Number
    /// must not exceed maxNum - minNum + 1, or no unused value can ever be drawn and the loop never
    /// ends.
    /// </summary>
    public static int[] GetRandomArray(int Number, int minNum, int maxNum)
    {
        int j;
        int[] b = new int[Number];
        for (int i = 0; i < Number; i++)
        {
            // The int overload of Random.Range excludes its upper bound, hence the +1 that makes
            // maxNum reachable.
            int a = UnityEngine.Random.Range(minNum, maxNum + 1);
            //declare an int "j" to store how many times a==b[i] is true
            j = 0;
            //if b[i]==a add values to j
            for (int k = 0; k < i; k++)
            {
                if (b[k] == a)
                {
                    j++;
                }

            }
            //if value of j==0 give value to b[i] rather than Reapt it
            if (j == 0)
            {
                b[i] = a;
            }
            else
            {
                // A repeated value undoes this step, so the same slot is drawn again on the next
                // pass.
                i--;
            }
        }
        return b;
    }
	
	/// <summary>
	/// Updates the notification challenge.該不該顯示挑戰通知
	/// </summary>
	/// <returns>The notification challenge.</returns>
	public static void updateNotificationChallenge()
	{
		if (!CUtils.isNotificationEnable()) 
		{
			return;
		} 
		else 
		{
			CombineDataInfo.NotificationSetting notification = CombineDataUtils.getSettingNotifycationChallenge();
			if (!notification.isSwitcherOn()) 
			{
				return;
			} 
			else 
			{
				String daytime = NetManager.getDayTime();
				// When the stored day string of the last challenge entry equals today's from
				// NetManager.getDayTime(), no reminder is scheduled.
				if (daytime.Equals(Prefs.lastEnterChallengeTime)) 
				{
					return;
				} 
				else 
				{
					long delay = detemineChallengeNotificationDelay(notification);
					// A zero delay means the target hour fell after endtime, so nothing is
					// scheduled.
					if (delay != 0) 
					{
						LocalNotification.setupNotificationChallenge(delay);
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Detemines the notification delay.
	/// </summary>
	/// <returns>The notification delay:取得下個通知時間.</returns>
	/// <param name="notification">Notification.</param>
	private static long detemineNotificationDelay(CombineDataInfo.NotificationSetting notification)
	{
		// Works in whole hours of the current clock. Example with frequency 2, starttime 9 and
		// endtime 22: at 7h it gives 2+(9-7)=4 hours, at 15h it gives 2 hours, and at 23h it gives
		// 2+(9+24-23)=12 hours.
		int hour = DateTime.Now.Hour;
		int retval = notification.frequency;
		if (hour < notification.starttime) 
		{
			//同一天
			retval = retval + (notification.starttime - hour);
		} 
		else if (hour >= notification.endtime) 
		{
			//隔天
			retval = retval + (notification.starttime + 24 - hour);
		}
		// ONE_HOUR is 3,600,000 ms, and the multiplication is done in long, so 4 hours becomes
		// 14,400,000.
		return retval * ONE_HOUR;
	}
	
	
	/// <summary>
	/// Detemines the regular notification delay.
	/// </summary>
	/// <returns>The regular notification delay.</returns>
	/// <param name="notification">Notification.</param>
	/// <param name="defaultDelay">Default delay.</param>
	/// <param name="type">Type.</param>
	private static long detemineRegularNotificationDelay(CombineDataInfo.NotificationSettingNew notification, int defaultDelay, int type)
	{
		// Returns the milliseconds until the slot hour on the day defaultDelay/24 days ahead,
		// landing exactly on the hour by subtracting the current minutes and seconds.
		int hour = DateTime.Now.Hour;
		int minute = DateTime.Now.Minute;
		int second = DateTime.Now.Second;
		int time_hour = 0;
		if (type == 0) 
		{
			if (hour < notification.timeX)
			{
				// Example: timeX 20, defaultDelay 24, at 14:30:15 gives 30 hours minus 30m15s, so
				// it fires tomorrow at 20:00:00.
				time_hour = defaultDelay + (notification.timeX - hour);
			} 
			else 
			{
				// Example: timeX 20 at 22:10:00 gives 24-2=22 hours minus 10 minutes, which is
				// again 20:00 tomorrow.
				time_hour = defaultDelay - (hour - notification.timeX);
			}
		} 
		else 
		{
			// Using <= here and < for X gives the same result when the hour equals the slot hour,
			// since both add zero to defaultDelay.
			if (hour <= notification.timeY)
			{
				time_hour = defaultDelay + (notification.timeY - hour);
			} 
			else 
			{
				time_hour = defaultDelay - (hour - notification.timeY);
			}
		}
		
		return time_hour * ONE_HOUR - minute * ONE_MINUTE - second * ONE_SENCOD;
	}
	
	
	/// <summary>
	/// Detemines the challenge notification delay.
	/// </summary>
	/// <returns>The challenge notification delay.</returns>
	/// <param name="notification">Notification.</param>
	private static long detemineChallengeNotificationDelay(CombineDataInfo.NotificationSetting notification)
	{
		int hour = DateTime.Now.Hour;
		int retval = notification.frequency;
		// target is an hour of the same day and is not wrapped past midnight, so large frequencies
		// fall into the endtime branch.
		int target = hour + retval;
		if (target < notification.starttime) 
		{
			target = notification.starttime;
		} 
		else if (target > notification.endtime) 
		{
			target = 0;
		}
		// Hours until the target, or zero (no reminder) past the end hour. Example: starttime 10,
		// endtime 20, frequency 3 gives 3h at 12h, 5h at 5h and zero at 18h.
		return target == 0 ? 0 : (target - hour) * ONE_HOUR;
	}
	
	
	/// <summary>
	/// Random the word.
	/// </summary>
	/// <returns>The word.</returns>
	/// <param name="word">Word.</param>
	private static string RandomWord(string word)
	{
		// Fisher-Yates shuffle: position i swaps with a random index from i to the end, because
		// Range excludes its upper bound. An empty word returns an empty string, and null throws.
		char[] input = word.ToCharArray();
		for (int i = 0; i < input.Length; i++) 
		{
			int randomIndex = UnityEngine.Random.Range(i, input.Length);
			char temp = input[i];
			input[i] = input[randomIndex];
			input[randomIndex] = temp;
		}
		return new String(input);
	}
	
	
	/// <summary>
	/// Finds the unused answer list.
	/// </summary>
	/// <returns>The unused answer list.</returns>
	/// <param name="answerList">Answer list.</param>
	/// <param name="levelProgress">Level progress.</param>
	private static List<String> findUnusedAnswerList(List<string> answerList, string[] levelProgress)
	{
		// When progress and answers differ in count, the same answer list object is returned
		// unfiltered.
		if (levelProgress.Length != answerList.Count)
			return answerList;
		
		List<String> retval = new List<string>();
		for (int index = 0; index < levelProgress.Length; index++) 
		{
			String progress = levelProgress[index];
			bool canAdd = false;
			// An answer counts as unfound only if its progress string is all '0' characters; an
			// empty progress string leaves canAdd false, so that answer is skipped. Example:
			// progress {"000","101","0000"} keeps answers 0 and 2.
			for (int sub = 0; sub < progress.Length; sub++) 
			{
				if (progress[sub] != '0') 
				{
					canAdd = false;
					break;
				}
				canAdd = true;
			}
			if (canAdd) 
			{
				retval.Add(answerList[index]);
			}
		}
		// retry for 1st level, finished. we won't cal its remaining answers
		if (retval.Count == 0) 
		{
			retval.AddRange(answerList);
		}
		return retval;
	}
	
	
	/// <summary>
	/// Updates the notification important.
	/// </summary>
	/// <returns>The notification important.</returns>
	public static NotifyType updateNotificationImportant()
	{
		// Uses the same gating as updateNotificationNormal, with the important notification
		// setting.
		if (!CUtils.isNotificationEnable()) 
		{
			Debug.Log("NotificationImportant:disable");
			return NotifyType.None;
		} 
		else 
		{
			CombineDataInfo.NotificationSetting notificationImportant = CombineDataUtils.getSettingNotifycationImportant();
			if (!notificationImportant.isSwitcherOn()) 
			{
			Debug.Log("NotificationImportant:switcher is off");
				return NotifyType.None;
			} 
			else 
			{
				Debug.Log("updateNotificationImportant");
				//計算下個通知的時間
				long delay = detemineNotificationDelay(notificationImportant);
				// Below 60 coins, important notification 1 is sent with only a delay; otherwise
				// notification 2 carries a hint and letters.
				if (CurrencyController.GetBalance() < COIN_LIMIT) 
				{
					//通知1
					LocalNotification.setupNotificationImportant1(delay);
					
					return NotifyType.Important_1;
				} 
				else 
				{
					//通知2
					try 
					{
						SubSection ss = Utils.getWordList().chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld].subsection[Prefs.unlockedLevel];
						String letters = RandomWord(ss.word);
						String answer = ss.answers;
						List<String> answerlist = CUtils.BuildListFromString<string>(answer, ',');
						string[] currentProgress = WordRegion.GetLevelProgress();
						List<String> allSubsectionAns = findUnusedAnswerList(answerlist, currentProgress);
						
						// A failed level lookup or an empty answer list throws here and ends at
						// the None return.
						LocalNotification.setupNotificationImportant2(delay, allSubsectionAns[0], letters);
						
						return NotifyType.Important_2;
						
					}
					catch (Exception e)
					{
						Debug.LogWarning(e);
					}
				}
			}
		}
		return NotifyType.None;
	}
	
	
	/// <summary>
	/// Cancels all notification.
	/// </summary>
	public static void cancelAllNotification()
	{
		// Cancels normal notifications before important ones; each call also invokes
		// CancelIOSNotification.
		LocalNotification.cancelAllNotificationNormal();
		LocalNotification.cancelAllNotificationImportant();
	}
	
	
	/// <summary>
	/// Gets the notify event.
	/// 取得剛剛可能觸發的事件
	/// </summary>
	/// <returns>The notify event.</returns>
	public static List<NotifyEvent> getNotifyEvent()
	{
		try 
		{
			// The Java side returns a JSON array, and JsonUtility cannot parse a top-level array,
			// so it is wrapped as {"events": [...]} to match NotifyEventWrapper.
			string content = LocalNotification.getNotifyEvent();
			if (content != null && content.Length > 0) 
			{
				string fixedJson = "{\"events\":";
				fixedJson += content;
				fixedJson += "}";
				Debug.Log("fixedJson:" + fixedJson);
				NotifyEventWrapper result = JsonUtility.FromJson<NotifyEventWrapper>(fixedJson);
				return result.events;
			}
		} 
		catch (Exception e)
		{
			Debug.LogWarning(e);
		}
		// Null or empty content and parse exceptions all lead to an empty list rather than null.
		return new List<NotifyEvent>();
	}
	
	
	/// <summary>
	/// Shoulds the enter level.
	/// </summary>
	/// <returns><c>true</c>, if enter level was shoulded, <c>false</c> otherwise.</returns>
	public static bool ShouldEnterLevel()
	{
		try 
		{
			// Any exception from the Java call is logged and treated as false.
			return LocalNotification.shouldEnterLevel();
		}
		catch (Exception e) 
		{
			Debug.LogWarning(e);
			return false;
		}
	}
	
	
	/// <summary>
	/// The notify i.
	/// </summary>
	private static HashSet<int> notifyID = new HashSet<int>();
	
	
	/// <summary>
	/// Logs the notify event.
	/// </summary>
	public static void LogNotifyEvent()
	{
		List<NotifyEvent> events = getNotifyEvent();
		if (events != null && events.Count > 0) 
		{
			for (Int32 index = 0; index < events.Count; index++) 
			{
				NotifyEvent eve = events[index];
				
				// A fresh dictionary for each event carries its type and result as parameters of
				// one "notification" app event.
				Dictionary<String, object> param = new Dictionary<String, object>();
				param.Add("type", eve.type);
				param.Add("result", eve.result);
				
				FacebookUtil.LogAppEvent("notification", null, param);
				Debug.Log(string.Format("notification:type:{0},result:{1}", eve.type, eve.result));
			}
		}
	}
}
