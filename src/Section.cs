/*
 * Serializable section data holding its subsections, where SubSection.Clone returns a shallow
 * member-wise copy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Section
{
    public string id;
    public string title;
    public List<SubSection> subsection;
}

[Serializable]
public class SubSection : ICloneable
{
    public string id;
    public string word;
    public string answers;
    public string title;
    public int reward;

    public object Clone()
    {
        return this.MemberwiseClone();
    }

}
