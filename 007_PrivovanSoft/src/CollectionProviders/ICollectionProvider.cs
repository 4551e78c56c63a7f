/*
 * Returns a collection for a given matcher passed as the selector.
 */
using System.Collections;

namespace CollectionProviders
{
	internal interface ICollectionProvider
	{
		ICollection GetCollection(Matchers.IMatcher selector);
	}
}
