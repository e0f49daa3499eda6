namespace CalsaVel.RemoteCaseWebservice {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://helpdesk.example/webservices")]
    public enum RemoteSystemUserActivationStatusResponse {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Active,
        
        /// <remarks/>
        Inactive,
        
        /// <remarks/>
        Error,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetRemoteSystemUserActivationStatusCompletedEventHandler(object sender, GetRemoteSystemUserActivationStatusCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void SaveRemoteCommentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void SaveRemoteAttachmentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetRemoteUserIdCompletedEventHandler(object sender, GetRemoteUserIdCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void UpdateCreateRemoteIncidentRelationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetCaseDataCompletedEventHandler(object sender, GetCaseDataCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RemoteCaseServiceSoap", Namespace="http://helpdesk.example/webservices")]
    public partial class RemoteCaseService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public RemoteCaseService() {
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://helpdesk.example/webservices/GetRemoteUserId", RequestNamespace="http://helpdesk.example/webservices", ResponseNamespace="http://helpdesk.example/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long GetRemoteUserId(RemoteSystemUser user, bool prepareUserForAuthentication, string connectionName, string connectionAccessKey, int version) {
            object[] results = this.Invoke("GetRemoteUserId", new object[] {
                        user, prepareUserForAuthentication, connectionName, connectionAccessKey, version});
            return ((long)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://helpdesk.example/webservices/SaveRemoteComment", RequestNamespace="http://helpdesk.example/webservices", ResponseNamespace="http://helpdesk.example/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveRemoteComment(string noteText, long remoteUserId, string remoteCaseBoId, string boSupportCaseId, string connectionName, string connectionAccessKey, int version) {
            this.Invoke("SaveRemoteComment", new object[] {
                        noteText, remoteUserId, remoteCaseBoId, boSupportCaseId, connectionName, connectionAccessKey, version});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://helpdesk.example/webservices/SaveRemoteAttachment", RequestNamespace="http://helpdesk.example/webservices", ResponseNamespace="http://helpdesk.example/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SaveRemoteAttachment(RemoteSystemAttachment attachment, long remoteUserId, string remoteCaseBoId, string boSupportCaseId, string connectionName, string connectionAccessKey, int version) {
            this.Invoke("SaveRemoteAttachment", new object[] {
                        attachment, remoteUserId, remoteCaseBoId, boSupportCaseId, connectionName, connectionAccessKey, version});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://helpdesk.example/webservices/UpdateCreateRemoteIncidentRelation", RequestNamespace="http://helpdesk.example/webservices", ResponseNamespace="http://helpdesk.example/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateCreateRemoteIncidentRelation(string remoteCaseBoId, string boSupportCaseId, string secretKey, int caseStatus, string problemTitle, long remoteUserId, string connectionName, string connectionAccessKey, int version) {
            this.Invoke("UpdateCreateRemoteIncidentRelation", new object[] {
                        remoteCaseBoId, boSupportCaseId, secretKey, caseStatus, problemTitle, remoteUserId, connectionName, connectionAccessKey, version});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://helpdesk.example/webservices/GetRemoteSystemUserActivationStatus", RequestNamespace="http://helpdesk.example/webservices", ResponseNamespace="http://helpdesk.example/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RemoteSystemUserActivationStatusResponse GetRemoteSystemUserActivationStatus(RemoteSystemUser user, string connectionName, string connectionAccessKey, int version) {
            object[] results = this.Invoke("GetRemoteSystemUserActivationStatus", new object[] {
                        user, connectionName, connectionAccessKey, version});
            return ((RemoteSystemUserActivationStatusResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://helpdesk.example/webservices")]
    public partial class RemoteSystemUser {
        
        private string companyNameField;
        
        private string boCountryIdField;
        
        private string emailField;
        
        private string firstNameField;
        
        private string lastNameField;
        
        private string boLocaleIdField;
        
        private string loginNameField;
        
        private string passwordField;
        
        private string remoteAuthenticationIdField;
        
        private string remoteAuthenticationKeyField;
        
        private string zipCodeField;
        
        private string cityField;
        
        private string businessPhoneField;
        
        private string businessPhone2Field;
        
        private string businessFaxField;
        
        private string mobilePhoneField;
        
        private string privatePhoneField;
        
        private string privateFaxField;
        
        private int salutationField;
        
        /// <remarks/>
        public string CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
            }
        }
        
        /// <remarks/>
        public string BoCountryId {
            get {
                return this.boCountryIdField;
            }
            set {
                this.boCountryIdField = value;
            }
        }
        
        /// <remarks/>
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        /// <remarks/>
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        /// <remarks/>
        public string BoLocaleId {
            get {
                return this.boLocaleIdField;
            }
            set {
                this.boLocaleIdField = value;
            }
        }
        
        /// <remarks/>
        public string LoginName {
            get {
                return this.loginNameField;
            }
            set {
                this.loginNameField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string RemoteAuthenticationId {
            get {
                return this.remoteAuthenticationIdField;
            }
            set {
                this.remoteAuthenticationIdField = value;
            }
        }
        
        /// <remarks/>
        public string RemoteAuthenticationKey {
            get {
                return this.remoteAuthenticationKeyField;
            }
            set {
                this.remoteAuthenticationKeyField = value;
            }
        }
        
        /// <remarks/>
        public string ZipCode {
            get {
                return this.zipCodeField;
            }
            set {
                this.zipCodeField = value;
            }
        }
        
        /// <remarks/>
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        /// <remarks/>
        public string BusinessPhone {
            get {
                return this.businessPhoneField;
            }
            set {
                this.businessPhoneField = value;
            }
        }
        
        /// <remarks/>
        public string BusinessPhone2 {
            get {
                return this.businessPhone2Field;
            }
            set {
                this.businessPhone2Field = value;
            }
        }
        
        /// <remarks/>
        public string BusinessFax {
            get {
                return this.businessFaxField;
            }
            set {
                this.businessFaxField = value;
            }
        }
        
        /// <remarks/>
        public string MobilePhone {
            get {
                return this.mobilePhoneField;
            }
            set {
                this.mobilePhoneField = value;
            }
        }
        
        /// <remarks/>
        public string PrivatePhone {
            get {
                return this.privatePhoneField;
            }
            set {
                this.privatePhoneField = value;
            }
        }
        
        /// <remarks/>
        public string PrivateFax {
            get {
                return this.privateFaxField;
            }
            set {
                this.privateFaxField = value;
            }
        }
        
        /// <remarks/>
        public int Salutation {
            get {
                return this.salutationField;
            }
            set {
                this.salutationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://helpdesk.example/webservices")]
    public partial class RemoteSystemAttachment {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetRemoteSystemUserActivationStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetRemoteSystemUserActivationStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RemoteSystemUserActivationStatusResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RemoteSystemUserActivationStatusResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetRemoteUserIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetRemoteUserIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public long Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((long)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetCaseDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetCaseDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
}
