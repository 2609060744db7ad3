/*
 * Static logging wrappers that add a fixed prefix to each message. Log writes only when EnableLog
 * is true, which is false by default. Errors and warnings are always written.
 */
using UnityEngine;
using System;

public class Debuger : MonoBehaviour
{
	public static bool EnableLog = false;
	
	public static void Log(object message)
	{
		Log(message, null);
	}
	
	public static void Log(object message, UnityEngine.Object context)
	{
        if (EnableLog)
        {
            Debug.Log("[Vin Log] >> " + message, context);
        }
	}
	
	public static void LogError(object message)
	{
		LogError("[Vin Log] >> " + message, null);
	}
	
	public static void LogError(object message, UnityEngine.Object context)
	{
		Debug.LogError("[Vin Log] >> " + message, context);
	}
	
	public static void LogWarning(object message)
	{
		LogWarning("[Vin Log] >> " + message, null);
	}
	
    public static void LogWarning(object message, UnityEngine.Object context)
	{
		Debug.LogWarning("[Vin Log] >> " + message, context);
	}
}
