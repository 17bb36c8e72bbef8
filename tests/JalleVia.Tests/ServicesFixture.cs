// The district services stand-in (stubs/Services) for the tests of the "app" collection: started
// in-process on SERVICES_PORT, afresh from its seed for each test, so that no test sees what another
// stored. The app reaches it through the proxy and CA settings of stubs/env.sh, which must be exported
// before the test process starts (.ci/run does).
using System;
using Xunit;

namespace JalleVia.Tests
{
    public sealed class ServicesFixture : IDisposable
    {
        global::Services.Server server;

        /// <summary>A newly seeded stand-in in place of the last one: each test class's constructor asks once, so once a test.</summary>
        public global::Services.Server Server
        {
            get
            {
                server?.Stop();
                return server = new global::Services.Server().Start();
            }
        }

        public void Dispose() => server?.Stop();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ServicesFixture> { }
}
