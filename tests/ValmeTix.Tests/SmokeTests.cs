using Xunit;

namespace ValmeTix.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Letters()
        {
            Assert.Equal("A", new DatalayerClass().getAlphabet(0));
        }
    }
}
