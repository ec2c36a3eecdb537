namespace Dormelia.Diagnostics.TraceMonitor.ActivationService {
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;

    [System.Web.Services.WebServiceBindingAttribute(Name="Activation", Namespace="http://licensing.vendor.example/")]
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
    public class Activation : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetLicenseFileWSOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        private GetLicenseFileWSCompletedEventHandler getLicenseFileWSCompleted;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Activation() {
            LicenseManager.Validate(typeof(Activation));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
            this.Url = ProtectedStrings.StringTable.Get(112);
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                return base.Url;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                return base.UseDefaultCredentials;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetLicenseFileWSCompletedEventHandler GetLicenseFileWSCompleted {
            [MethodImplAttribute(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
            add {
                this.getLicenseFileWSCompleted = ((GetLicenseFileWSCompletedEventHandler)(System.Delegate.Combine(this.getLicenseFileWSCompleted, value)));
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
            remove {
                this.getLicenseFileWSCompleted = ((GetLicenseFileWSCompletedEventHandler)(System.Delegate.Remove(this.getLicenseFileWSCompleted, value)));
            }
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.vendor.example/GetLicenseFile", RequestElementName="GetLicenseFile", RequestNamespace="http://licensing.vendor.example/", ResponseElementName="GetLicenseFileResponse", ResponseNamespace="http://licensing.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetLicenseFileResult")]
        public ResponseMessage GetLicenseFileWS(string LicenseKey, string HardwareId) {
            string methodName = ProtectedStrings.StringTable.Get(18);
            object[] results;
            results = this.Invoke(methodName, new object[] {
                        LicenseKey,
                        HardwareId});
            return ((ResponseMessage)(results[0]));
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void GetLicenseFileWSAsync(string LicenseKey, string HardwareId) {
            this.GetLicenseFileWSAsync(LicenseKey, HardwareId, null);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void GetLicenseFileWSAsync(string LicenseKey, string HardwareId, object userState) {
            if ((this.GetLicenseFileWSOperationCompleted == null)) {
                this.GetLicenseFileWSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLicenseFileWSOperationCompleted);
            }
            string methodName = ProtectedStrings.StringTable.Get(54);
            object[] parameters = new object[] {
                LicenseKey,
                HardwareId};
            this.InvokeAsync(methodName, parameters, this.GetLicenseFileWSOperationCompleted, userState);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void OnGetLicenseFileWSOperationCompleted(object arg) {
            if ((this.getLicenseFileWSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLicenseFileWSCompleted(this, new GetLicenseFileWSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, ProtectedStrings.StringTable.Get(90), System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ErrorResponseMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DataResponseMessage))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://licensing.vendor.example/")]
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
    public class ResponseMessage {

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ResponseMessage() {
            LicenseManager.Validate(typeof(ResponseMessage));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://licensing.vendor.example/")]
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
    public class ErrorResponseMessage : ResponseMessage {

        private string errorMessageField;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ErrorResponseMessage() {
            LicenseManager.Validate(typeof(ErrorResponseMessage));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
        }
        
        public string ErrorMessage {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                return this.errorMessageField;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set {
                this.errorMessageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://licensing.vendor.example/")]
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
    public class DataResponseMessage : ResponseMessage {
        
        private byte[] dataField;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DataResponseMessage() {
            LicenseManager.Validate(typeof(DataResponseMessage));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                return this.dataField;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set {
                this.dataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
    public class GetLicenseFileWSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal GetLicenseFileWSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) 
            : base(exception, cancelled, userState) {
            LicenseManager.Validate(typeof(GetLicenseFileWSCompletedEventArgs));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
            this.results = results;
        }
        
        public ResponseMessage Result {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get {
                this.RaiseExceptionIfNecessary();
                return ((ResponseMessage)(this.results[0]));
            }
        }
    }
}
