using Xunit;

namespace CombiTest.Tests
{
    public class StartTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.True(true);
        }
    }
}
