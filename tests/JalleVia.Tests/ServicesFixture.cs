// The district services stand-in (stubs/Services) for the tests: started in-process on SERVICES_PORT
// and shared by the tests of the "app" collection. The app reaches it through the proxy and CA
// settings of stubs/env.sh, which must be exported before the test process starts (.ci/run does).
using System;
using Xunit;

namespace JalleVia.Tests
{
    public sealed class ServicesFixture : IDisposable
    {
        public global::Services.Server Server { get; } = new global::Services.Server().Start();

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ServicesFixture> { }
}
