namespace CalsaVel.Tests
{
    [Xunit.Collection("context")]
    public class ZzTmpConfigProbe
    {
        private readonly ContextFixture fixture;
        public ZzTmpConfigProbe(ContextFixture _fixture) { fixture = _fixture; }
        [Xunit.Fact]
        public void Probe()
        {
            using (StandIn t = new StandIn("external_ticket_service.py", 8792))
            {
                object support = fixture.Context.GetObject("communicationManagerWebServiceSupport");
                var task = new CalsaVel.Domain.Task();
                ((CalsaVel.Service.DefaultImplementation.ICommunicationManagerWebServiceSupport)support).CreateTicketFromForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(new CalsaVel.Domain.ForwardScheduleOfChanges { title = "x" }, new System.Collections.ArrayList { task });
                throw new System.Exception("TYPE=" + support.GetType() + " ID=" + task.externalTicketId + " REQ=" + string.Join("|", t.Requests()));
            }
        }
    }
}
