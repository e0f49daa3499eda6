namespace CalsaVel.Tests
{
    public class ZzTmpConfigProbe
    {
        [Xunit.Fact]
        public void Probe()
        {
            string before = System.Configuration.ConfigurationManager.AppSettings["ExternalTicketService.url"];
            string url = new CalsaVel.SapRequestService.ServiceRequestERPCreateRequestConfirmation_Out_V1().Url;
            string after = System.Configuration.ConfigurationManager.AppSettings["ExternalTicketService.url"];
            string after2 = System.Configuration.ConfigurationManager.AppSettings["SAPRequestService.login"];
            throw new System.Exception("BEFORE=" + before + " URL=" + url + " AFTER=" + after + " LOGIN=" + after2);
        }
    }
}
