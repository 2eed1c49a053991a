/*
 * Network payload listing named sales, each with periods whose begin and end are kept as strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Net Data 
/// </summary>
public class SalesInfo : NetInfo
{
    public List<Sales> data;

    [System.Serializable]
    public class Sales
    {
        public string name;
        public List<Periods> periods;
    }

    [System.Serializable]
    public class Periods
    {
        public string begin;
        public string end;
    }
}
