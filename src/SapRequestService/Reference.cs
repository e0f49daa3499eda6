namespace CalsaVel.SapRequestService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void CallServiceRequestERPCreateRequestConfirmation_Out_V1CompletedEventHandler(object sender, CallServiceRequestERPCreateRequestConfirmation_Out_V1CompletedEventArgs e);
}
