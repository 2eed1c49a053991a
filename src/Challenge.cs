/*
 * Serialisable shapes of challenge data: a dated list of words, each with a minimum letter count;
 * a server reply carrying ChallengeWords; and rules that each hold a list of percents.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Challenge
{
    public string date;
    public List<ChallengeItem> challenges;
}

[Serializable]
public class ChallengeItem
{
    public string word;
    public int minLetters;
}

[Serializable]
public class ChallengeInfo : NetInfo
{
    public ChallengeWords data;
}

[Serializable]
public class ChallengeRule
{
    public List<Rule> rules;

    [Serializable]
    public class Rule
    {
        public List<int> percents;
    }
}
