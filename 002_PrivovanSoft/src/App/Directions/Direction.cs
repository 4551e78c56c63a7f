/*
 * Enumerates three directions: Up is 0, Down is 1 and Left is 2 by default.
 */
namespace App.Directions {
    internal enum Direction
    {
        Up,
        Down,
        Left
    }
}
