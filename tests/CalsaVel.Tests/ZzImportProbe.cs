using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using Xunit;
namespace CalsaVel.Tests
{
    [Collection("context")]
    public class ZzImportProbe
    {
        private readonly ContextFixture fixture;
        public ZzImportProbe(ContextFixture _fixture) { fixture = _fixture; }
        [Fact]
        public void Probe()
        {
            MailServer.Start();
            var u = fixture.Get<CalsaVel.Support.ImportUtils>("importUtils");
            Assert.NotNull(u.CommunicationManager);
            u.CommunicationManager.SendFreeFormNotification(CommunicationType.Email, "calsavel@localhost", "import@localhost", null, null, "subj", "body probe", new ArrayList());
        }
    }
}
