/*
 * Holds the level word list in memory. It loads the list from the cached leveldata store the first
 * time it is asked for, and replaces it when new words are saved. The count and lookup helpers
 * index into the chapters, sections and subsections of that list.
 */
using UnityEngine;

namespace Bravivio
{
    public static class Utils
    {
        static readonly object lockHelper = new object();
        static Words wordList;

        public static Words getWordList()
        {
            if (wordList == null)
            {
                // The second null check inside the lock keeps two threads from both loading the
                // data.
                lock (lockHelper)
                {
                    if (wordList == null) wordList = StoreageUtil<Words>.loadData("leveldata");
                }
            }
            return wordList;
        }

        public static string saveWord(string wordContent)
        {
            WordInfo info = JsonUtility.FromJson<WordInfo>(wordContent);
            Words words = info.data;
            // A reply with no chapters leaves the list and the cache untouched, but its code is
            // still returned.
            if (words != null && words.chapter != null && words.chapter.Count > 0)
            {
                wordList = words;
                StoreageUtil<Words>.saveCacheData(words, "leveldata");
            }
            return info.code;
        }

        public static int GetNumSections(int world)
        {
            return getWordList().chapter[world].section.Count;
        }

        public static int GetNumLevels(int world, int subWorld)
        {
            return getWordList().chapter[world].section[subWorld].subsection.Count;
        }

        public static SubSection getSubSection(int world, int subWorld, int level)
        {
            return getWordList().chapter[world].section[subWorld].subsection[level];
        }
    }
}
