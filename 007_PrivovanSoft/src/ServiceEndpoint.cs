/*
 * Holds an endpoint's name, URI, retry count and timeout, along with a flag recording whether the
 * URI has parsed.
 */
using System;

internal sealed class ServiceEndpoint
{
	private bool uriValid;

	private int retryCount;

	private int timeoutSeconds;

	private string sourceName = string.Empty;

	private string sourceUri = string.Empty;

	/// <summary>
	/// Copies only the name, URI and validity, so retry count and timeout stay zero. Validity is
	/// set last and overrides whatever SetSourceUri set.
	/// </summary>
	internal ServiceEndpoint(ServiceEndpoint other)
	{
		this.SetSourceName(other.GetSourceName());
		this.SetSourceUri(other.GetSourceUri());
		this.SetUriValid(other.IsUriValid());
	}

	public ServiceEndpoint()
	{
	}

	internal int GetTimeoutSeconds()
	{
		return this.timeoutSeconds;
	}

	internal void SetTimeoutSeconds(int value)
	{
		this.timeoutSeconds = value;
	}

	internal int GetRetryCount()
	{
		return this.retryCount;
	}

	internal void SetRetryCount(int value)
	{
		this.retryCount = value;
	}

	public bool IsUriValid()
	{
		return this.uriValid;
	}

	public void SetUriValid(bool value)
	{
		this.uriValid = value;
	}

	public string GetSourceName()
	{
		return sourceName;
	}

	public void SetSourceName(string value)
	{
		sourceName = value;
	}

	public string GetSourceUri()
	{
		return sourceUri;
	}

	public void SetSourceUri(string value)
	{
		sourceUri = value;
		// The flag turns true only when Uri accepts the value. A null or unparsable value throws,
		// the exception is swallowed, and the flag keeps its previous value.
		try
		{
			if (new Uri(sourceUri) != null)
			{
				this.SetUriValid(true);
			}
		}
		catch
		{
		}
	}
}
