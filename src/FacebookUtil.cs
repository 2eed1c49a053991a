/*
 * Formats app events and purchases as single log lines instead of sending them anywhere: each
 * public method builds a head string and passes it, with the parameter dictionary, to Print, which
 * writes it through Debug.Log.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class FacebookUtil
{
    public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
        // The value is printed with the invariant culture, so 2.5 logs as "2.5" in every locale; a
        // null value adds nothing, not even the space.
        Print(logEvent + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : string.Empty), parameters);
    }

    public static void LogAppEvent(string logEvent, Dictionary<string, object> fbParam)
    {
        Print(logEvent, fbParam);
    }

    public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
    {
        Print("fb_mobile_purchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency, parameters);
    }

    static void Print(string head, Dictionary<string, object> parameters)
    {
        string body = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[FacebookEvent] " + head + " {" + body + "}");
    }
}
