namespace ElmeFen.ImagesInfo {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void GetFoldersByFolderIdCompletedEventHandler(object sender, GetFoldersByFolderIdCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void GetImagesByFolderIdCompletedEventHandler(object sender, GetImagesByFolderIdCompletedEventArgs e);

    /// <remarks>
    /// Client of the PhotoShare web service (ImagesInfo.asmx). The default address comes from the settings;
    /// callers set Url from PhotoShareConfig.ini.
    /// </remarks>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ImagesInfoSoap", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PhotoShareObject))]
    public partial class ImagesInfo : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public ImagesInfo() {
            this.Url = global::ElmeFen.Properties.Settings.Default.ElmeFen_ImagesInfo_ImagesInfo;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Login", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RespLoginResult Login(string userName, string password) {
            object[] results = this.Invoke("Login", new object[] {
                        userName,
                        password});
            return ((RespLoginResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetFoldersByFolderId", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PhotoShareObjectList GetFoldersByFolderId(string token, string folderId) {
            object[] results = this.Invoke("GetFoldersByFolderId", new object[] {
                        token,
                        folderId});
            return ((PhotoShareObjectList)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetImagesByFolderId", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PhotoShareObjectList GetImagesByFolderId(string token, string folderId) {
            object[] results = this.Invoke("GetImagesByFolderId", new object[] {
                        token,
                        folderId});
            return ((PhotoShareObjectList)(results[0]));
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class RespLoginResult {

        /// <remarks>"true" when the login succeeded</remarks>
        public string LoginResult { get; set; }

        public string ServerMessage { get; set; }

        public string Token { get; set; }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PhotoShareObjectList {

        public PhotoShareObject[] ObjectList { get; set; }
    }

    /// <remarks>A folder or an image: its properties by name</remarks>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PhotoShareObject {

        public PhotoShareProperty[] PropertyList { get; set; }
    }

    /// <remarks>Value is a simple value or a PhotoShareObject</remarks>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PhotoShareProperty {

        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <remarks/>
    public partial class GetFoldersByFolderIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal GetFoldersByFolderIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public PhotoShareObjectList Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((PhotoShareObjectList)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public partial class LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal LoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public RespLoginResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RespLoginResult)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public partial class GetImagesByFolderIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal GetImagesByFolderIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public PhotoShareObjectList Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((PhotoShareObjectList)(this.results[0]));
            }
        }
    }
}
