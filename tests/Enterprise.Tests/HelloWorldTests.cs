using HelloWorld;
using Xunit;

namespace Enterprise.Tests
{
    public class HelloWorldTests
    {
        [Fact]
        public void SayGivesTheGreeting()
        {
            Assert.Equal("Hello World", hello.say());
        }
    }
}
