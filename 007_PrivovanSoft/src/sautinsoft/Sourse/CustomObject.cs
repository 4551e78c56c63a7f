/*
 * Declares an empty class that has only a parameterless constructor and holds no state.
 */
namespace sautinsoft.Sourse
{
    public class CustomObject
    {
        public CustomObject()
        {
        }
    }
}
