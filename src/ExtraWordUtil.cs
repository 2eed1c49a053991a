/*
 * Keeps a sorted array of extra words loaded from a text resource, one word per line. Membership
 * queries use a recursive binary search over that array. getExtraWordList must have run before
 * isExtraWord, because the search reads the static field directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtraWordUtil 
{
    static readonly object lockHelper = new object();
    static string[] extraWordList = null;
   
    public static string[] getExtraWordList()
    {
        if (extraWordList == null)
        {
            lock (lockHelper)
            {
                if (extraWordList == null)
                {
                    extraWordList = loadExtraWords("extra_word");

                   //只有在编辑器中添加的掉落
                    if(DebugUtil.isDebugBuild)
                    {
                        List<string> listExtraWord = new List<string>(extraWordList);
                        listExtraWord.Add("u");
                        listExtraWord.Sort(string.Compare);
                        extraWordList = listExtraWord.ToArray();
                    }
                }
            }
        }
        return extraWordList;
    }

    public static bool isExtraWord(string word)
    {
        bool isExtraWord = false;
        // The search covers indices 0 to Length-1; an empty array gives right=-1 and returns false
        // at once.
        if(ExtraWordUtil.BinarySearch(0, extraWordList.Length - 1, word) != -1)
        {
            isExtraWord = true;
        }
        return isExtraWord;
    }

    static int BinarySearch(int left, int right, string value)
    {        
        if (left > right)
        {
            return -1;
        }

        // The midpoint is left plus half the span; for left 4 and right 9 it is 4 + (5 >> 1) = 6.
        int index = left + ((right - left) >> 1);

        if (string.Compare(extraWordList[index], value) > 0)
        {
            return BinarySearch(left, index - 1, value);
        }
        else if (string.Compare(extraWordList[index], value) < 0)
        {
            return BinarySearch(index + 1, right, value);
        }
        else
        {
            return index;
        }
        
    }

    static string[] loadExtraWords(string resourcePath)
    {
        string text = Resources.Load<TextAsset>(resourcePath).text;
        // Splitting on both CR and LF with empty entries removed handles either line ending, so
        // each word is one entry.
        return text.Split(new char[]{'\r' , '\n'}, System.StringSplitOptions.RemoveEmptyEntries);
    }
}
