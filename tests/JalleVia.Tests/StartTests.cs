using Xunit;

namespace JalleVia.Tests
{
    public class StartTests
    {
        [Fact]
        public void PhoneReferencesTheApp()
        {
            Assert.Contains(typeof(Phone.Program).Assembly.GetReferencedAssemblies(), a => a.Name == "JalleVia");
        }
    }
}
