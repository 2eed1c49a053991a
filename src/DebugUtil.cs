/*
 * Reads once, at type load, whether the UNITY_DEBUG environment variable is exactly "1".
 */
using System;

public static class DebugUtil
{
    public static bool isDebugBuild = Environment.GetEnvironmentVariable("UNITY_DEBUG") == "1";
}
