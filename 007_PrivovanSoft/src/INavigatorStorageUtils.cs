/*
 * A marked DOM interface with one call, yieldForStorageUpdates, which takes no arguments and
 * returns nothing.
 */
#nullable disable
[DomName("NavigatorStorageUtils")]
[TypeMarker]
internal interface INavigatorStorageUtils {
 [DomName("yieldForStorageUpdates")]
 void YieldForStorageUpdates();
}
