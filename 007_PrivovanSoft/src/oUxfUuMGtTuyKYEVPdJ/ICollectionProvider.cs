using System.Collections;

namespace oUxfUuMGtTuyKYEVPdJ
{
	internal interface ICollectionProvider
	{
		ICollection GetCollection(hAQd0DM8XPiq4fZBGe2.IMatcher selector);
	}
}
