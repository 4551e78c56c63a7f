/*
 * Returns a constant greeting string from a static method, so no instance is needed.
 */
namespace HelloWorld {

    public class hello {
        public static string say() {
            return "Hello World";
        }
    }
}
