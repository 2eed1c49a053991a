/*
 * Serializable level data: a version string with its chapters, which WordInfo wraps as a network
 * response.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class Words
{
    public string version;
    public List<Chapter> chapter;
}

public class WordInfo : NetInfo
{
    public Words data;

}
