/*
 * Keeps one ProgressTracker and one ILogger per ThreadWorker in synchronized hashtables, together
 * with process-wide defaults. Registering with a null thread replaces the default. Lookups return
 * the thread's own entry or else the default.
 */
using System;
using System.Collections;

internal sealed class HandlerRegistry4
{
	private static readonly Hashtable formats = Hashtable.Synchronized(new Hashtable());

	private static ILogger defaultFormat = new NullHandler();

	private static readonly Hashtable handlers = Hashtable.Synchronized(new Hashtable());

	/// <summary>
	/// This starts as null, so CurrentHandler returns null for threads without their own handler
	/// until a default is registered.
	/// </summary>
	private static ProgressTracker defaultHandler = null;

	public HandlerRegistry4()
	{
	}

	public static ProgressTracker CurrentHandler()
	{
		// Hashtable returns null for a missing key, which is what triggers the fallback to the
		// default.
		ProgressTracker handler = (ProgressTracker)handlers[ByteHelper.ThreadWorker.ForCurrentThread()];
		if (handler != null)
		{
			return handler;
		}
		return defaultHandler;
	}

	internal static void RegisterHandler(ByteHelper.ThreadWorker thread, ProgressTracker handler)
	{
		if (handler == null)
		{
			// A null handler or format is rejected before anything is stored, so neither table
			// ever holds a null entry.
			throw new NullReferenceException();
		}
		if (thread == null)
		{
			defaultHandler = handler;
		}
		else
		{
			handlers[thread] = handler;
		}
	}

	internal static void RegisterFormat(ByteHelper.ThreadWorker thread, ILogger format)
	{
		if (format == null)
		{
			throw new NullReferenceException();
		}
		if (thread == null)
		{
			defaultFormat = format;
		}
		else
		{
			formats[thread] = format;
		}
	}

	public static ILogger CurrentFormat()
	{
		ILogger format = (ILogger)formats[ByteHelper.ThreadWorker.ForCurrentThread()];
		if (format != null)
		{
			return format;
		}
		return defaultFormat;
	}

	internal static ILogger FormatFor(ByteHelper.ThreadWorker thread)
	{
		ILogger format = (ILogger)formats[thread];
		if (format != null)
		{
			return format;
		}
		return defaultFormat;
	}
}
