/*
 * Enumerates three stages: Initial is 0, Loading is 1 and Ready is 2 by default.
 */
namespace App.Stages {
    internal enum Stage
    {
        Initial,
        Loading,
        Ready
    }
}
