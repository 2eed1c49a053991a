/*
 * Serializable chapter data, holding an id, a name and its list of sections, filled from JSON.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Chapter 
{
    public string id;
    public string name;
    public List<Section> section;    
}
