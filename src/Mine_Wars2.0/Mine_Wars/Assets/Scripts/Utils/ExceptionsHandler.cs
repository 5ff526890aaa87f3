/*
 * Hooks Unity's log callback once through `Init`. Every later log of type `Exception` then writes
 * two error lines and quits the application, unless `DisableCrashOnException` has been called and
 * not yet undone by `RestoreCrashOnException`.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

public class ExceptionsHandler
{
	private static bool isInited;	

	private static bool isCrashOnExceptionDisabled;

	private static void HandleExceptions(string condition, string stackTrace, LogType type)
	{		
		if (type == LogType.Exception && !isCrashOnExceptionDisabled)
		{
			// These lines are logged as `Error`, not `Exception`, so they do not re-enter this
			// handler as exceptions.
			Debug.LogError("Exception has been thrown. This can cause saving problems, so game will now exit!");
			Debug.LogError(condition + "\n" + stackTrace);
			Application.Quit();
		}
	}	

	public static void DisableCrashOnException()
	{
		isCrashOnExceptionDisabled = true;
	}

	public static void RestoreCrashOnException()
	{
		isCrashOnExceptionDisabled = false;
	}

	internal static void Init()
	{
		// The guard keeps repeated `Init` calls from subscribing the handler twice.
		if (isInited)
		{
			return;
		}

		isInited = true;

		Application.logMessageReceived += HandleExceptions;			
	}
}
