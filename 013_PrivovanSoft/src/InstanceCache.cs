/*
 * Caches one xX per TypefaceKey and creates it on the first request.
 */
using System.Collections.Generic;

internal sealed class InstanceCache
{
	private readonly Dictionary<TypefaceKey, xX> cache;

	public InstanceCache()

	{
		this.cache = new Dictionary<TypefaceKey, xX>();
	}

	public xX GetOrCreate(TypefaceKey key, bool first, bool reuse)

	{
		xX instance;
		if (!this.cache.TryGetValue(key, out instance))
		{
			this.cache[key] = (instance = new xX(key, first, reuse));
		}
		else if (!reuse)
		{
			// On a hit the first argument is ignored, and mgn() runs on the cached instance only
			// when reuse is false.
			instance.mgn();
		}
		return instance;
	}
}
