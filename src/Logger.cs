/*
 * Static wrappers over Unity's Debug logging; LogWarning prefixes the source type's name, so
 * MComm's warnings read "MComm: Not connected, not sent: ...".
 */
using System;
using UnityEngine;

public static class Logger
{
    public static bool ms_bEnabled = true;

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string message, Type source)
    {
        Debug.LogWarning(source.Name + ": " + message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
