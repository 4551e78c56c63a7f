/*
 * Guards access to the thread-concurrency setting behind a library-state check. Each property
 * access first runs checkLibrary, which calls loadLibrary when the state is not loaded. In the
 * shown code, loadLibrary just records the loaded state and returns true.
 */
namespace jj2000.j2k.util
{
    internal sealed class NativeServices
    {
        public const string SHLIB_NAME = "jj2000";
        private static int libState;

        private const int LIB_STATE_NOT_LOADED = 0;
        private const int LIB_STATE_LOADED = 1;
        private const int LIB_STATE_NOT_FOUND = 2;

        /// <summary>
        /// Only the static members are for use; any attempt to instantiate the class throws.
        /// </summary>
        private NativeServices() { throw new System.ArgumentException("Class can not be instantiated"); }

        public static bool loadLibrary()
        {
            if (libState == LIB_STATE_LOADED)
            {
                return true;
            }
            libState = LIB_STATE_LOADED;
            return true;
        }

        public static int ThreadConcurrency
        {
            set
            {
                checkLibrary();
                // Negative values are rejected before they reach the extern property.
                if (value < 0) throw new System.ArgumentException();
                ThreadConcurrencyN = value;
            }
            get
            {
                checkLibrary();
                return ThreadConcurrencyN;
            }
        }

        extern private static int ThreadConcurrencyN { set; get; }

        private static void checkLibrary()
        {
            switch (libState)
            {
                case LIB_STATE_LOADED: return;
                // The not-loaded state breaks out to the load attempt below, while the not-found
                // state throws at once without trying to load again.
                case LIB_STATE_NOT_LOADED: break;
                case LIB_STATE_NOT_FOUND: throw new System.Exception("NativeServices: " + "native shared library could not be loaded");
                default: return;
            }

            if (!loadLibrary()) throw new System.Exception("NativeServices: " + "native shared library could not be loaded");
        }
    }
}
