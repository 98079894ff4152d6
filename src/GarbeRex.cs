namespace Garberex {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Schema;
    using System.ServiceModel;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.guestrewards.example/webservices/", ConfigurationName="Garberex.MercuryWebServiceSoap")]
    internal interface MercuryWebServiceSoap {
        
        // CODEGEN: Generating message contract since element name DateTimeOnServerResult from namespace http://www.guestrewards.example/webservices/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://www.guestrewards.example/webservices/DateTimeOnServer", ReplyAction="*")]
        DateTimeOnServerResponse DateTimeOnServer(DateTimeOnServerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.guestrewards.example/webservices/DateTimeOnServer", ReplyAction="*")]
        System.IAsyncResult BeginDateTimeOnServer(DateTimeOnServerRequest request, System.AsyncCallback callback, object asyncState);
        
        DateTimeOnServerResponse EndDateTimeOnServer(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since element name astrXML from namespace http://www.guestrewards.example/webservices/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://www.guestrewards.example/webservices/MercuryRequest", ReplyAction="*")]
        MercuryRequestResponse MercuryRequest(MercuryRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.guestrewards.example/webservices/MercuryRequest", ReplyAction="*")]
        System.IAsyncResult BeginMercuryRequest(MercuryRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        MercuryRequestResponse EndMercuryRequest(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since element name TRANSACTION_XML from namespace http://www.guestrewards.example/webservices/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://www.guestrewards.example/webservices/MercuryRequest2", ReplyAction="*")]
        MercuryRequest2Response MercuryRequest2(MercuryRequest2Request request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.guestrewards.example/webservices/MercuryRequest2", ReplyAction="*")]
        System.IAsyncResult BeginMercuryRequest2(MercuryRequest2Request request, System.AsyncCallback callback, object asyncState);
        
        MercuryRequest2Response EndMercuryRequest2(System.IAsyncResult result);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class DateTimeOnServerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DateTimeOnServer", Namespace="http://www.guestrewards.example/webservices/", Order=0)]
        public DateTimeOnServerRequestBody Body;
        
        public DateTimeOnServerRequest() {
        }
        
        public DateTimeOnServerRequest(DateTimeOnServerRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class DateTimeOnServerRequestBody {
        
        public DateTimeOnServerRequestBody() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class DateTimeOnServerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DateTimeOnServerResponse", Namespace="http://www.guestrewards.example/webservices/", Order=0)]
        public DateTimeOnServerResponseBody Body;
        
        public DateTimeOnServerResponse() {
        }
        
        public DateTimeOnServerResponse(DateTimeOnServerResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.guestrewards.example/webservices/")]
    internal class DateTimeOnServerResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string DateTimeOnServerResult;
        
        public DateTimeOnServerResponseBody() {
        }
        
        public DateTimeOnServerResponseBody(string DateTimeOnServerResult) {
            this.DateTimeOnServerResult = DateTimeOnServerResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryRequestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MercuryRequest", Namespace="http://www.guestrewards.example/webservices/", Order=0)]
        public MercuryRequestRequestBody Body;
        
        public MercuryRequestRequest() {
        }
        
        public MercuryRequestRequest(MercuryRequestRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.guestrewards.example/webservices/")]
    internal class MercuryRequestRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string astrXML;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string astrError;
        
        public MercuryRequestRequestBody() {
        }
        
        public MercuryRequestRequestBody(string astrXML, string astrError) {
            this.astrXML = astrXML;
            this.astrError = astrError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryRequestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MercuryRequestResponse", Namespace="http://www.guestrewards.example/webservices/", Order=0)]
        public MercuryRequestResponseBody Body;
        
        public MercuryRequestResponse() {
        }
        
        public MercuryRequestResponse(MercuryRequestResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.guestrewards.example/webservices/")]
    internal class MercuryRequestResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool MercuryRequestResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string astrXML;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string astrError;
        
        public MercuryRequestResponseBody() {
        }
        
        public MercuryRequestResponseBody(bool MercuryRequestResult, string astrXML, string astrError) {
            this.MercuryRequestResult = MercuryRequestResult;
            this.astrXML = astrXML;
            this.astrError = astrError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryRequest2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MercuryRequest2", Namespace="http://www.guestrewards.example/webservices/", Order=0)]
        public MercuryRequest2RequestBody Body;
        
        public MercuryRequest2Request() {
        }
        
        public MercuryRequest2Request(MercuryRequest2RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.guestrewards.example/webservices/")]
    internal class MercuryRequest2RequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string TRANSACTION_XML;
        
        public MercuryRequest2RequestBody() {
        }
        
        public MercuryRequest2RequestBody(string TRANSACTION_XML) {
            this.TRANSACTION_XML = TRANSACTION_XML;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryRequest2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MercuryRequest2Response", Namespace="http://www.guestrewards.example/webservices/", Order=0)]
        public MercuryRequest2ResponseBody Body;
        
        public MercuryRequest2Response() {
        }
        
        public MercuryRequest2Response(MercuryRequest2ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.guestrewards.example/webservices/")]
    internal class MercuryRequest2ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MercuryRequest2Result;
        
        public MercuryRequest2ResponseBody() {
        }
        
        public MercuryRequest2ResponseBody(string MercuryRequest2Result) {
            this.MercuryRequest2Result = MercuryRequest2Result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class DateTimeOnServerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public DateTimeOnServerCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public DateTimeOnServerResponse Result {
            get {
                RaiseExceptionIfNecessary();
                return ((DateTimeOnServerResponse)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public MercuryRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MercuryRequestResponse Result {
            get {
                RaiseExceptionIfNecessary();
                return ((MercuryRequestResponse)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryRequest2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public MercuryRequest2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MercuryRequest2Response Result {
            get {
                RaiseExceptionIfNecessary();
                return ((MercuryRequest2Response)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class MercuryWebServiceSoapClient : System.ServiceModel.ClientBase<MercuryWebServiceSoap>, MercuryWebServiceSoap {
        
        private System.ServiceModel.ClientBase<MercuryWebServiceSoap>.BeginOperationDelegate onBeginDateTimeOnServerDelegate;
        
        private System.ServiceModel.ClientBase<MercuryWebServiceSoap>.EndOperationDelegate onEndDateTimeOnServerDelegate;
        
        private System.Threading.SendOrPostCallback onDateTimeOnServerCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MercuryWebServiceSoap>.BeginOperationDelegate onBeginMercuryRequestDelegate;
        
        private System.ServiceModel.ClientBase<MercuryWebServiceSoap>.EndOperationDelegate onEndMercuryRequestDelegate;
        
        private System.Threading.SendOrPostCallback onMercuryRequestCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MercuryWebServiceSoap>.BeginOperationDelegate onBeginMercuryRequest2Delegate;
        
        private System.ServiceModel.ClientBase<MercuryWebServiceSoap>.EndOperationDelegate onEndMercuryRequest2Delegate;
        
        private System.Threading.SendOrPostCallback onMercuryRequest2CompletedDelegate;
        
        public event System.EventHandler<DateTimeOnServerCompletedEventArgs> DateTimeOnServerCompleted;
        
        public event System.EventHandler<MercuryRequestCompletedEventArgs> MercuryRequestCompleted;
        
        public event System.EventHandler<MercuryRequest2CompletedEventArgs> MercuryRequest2Completed;
        
        public MercuryWebServiceSoapClient() {
        }
        
        public MercuryWebServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MercuryWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MercuryWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MercuryWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public DateTimeOnServerResponse DateTimeOnServer(DateTimeOnServerRequest request) {
            return base.Channel.DateTimeOnServer(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginDateTimeOnServer(DateTimeOnServerRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDateTimeOnServer(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public DateTimeOnServerResponse EndDateTimeOnServer(System.IAsyncResult result) {
            return base.Channel.EndDateTimeOnServer(result);
        }
        
        private System.IAsyncResult OnBeginDateTimeOnServer(object[] inValues, System.AsyncCallback callback, object asyncState) {
            DateTimeOnServerRequest inValue = ((DateTimeOnServerRequest)(inValues[0]));
            return ((Garberex.MercuryWebServiceSoap)(this)).BeginDateTimeOnServer(inValue, callback, asyncState);
        }
        
        private object[] OnEndDateTimeOnServer(System.IAsyncResult result) {
            DateTimeOnServerResponse retVal = ((Garberex.MercuryWebServiceSoap)(this)).EndDateTimeOnServer(result);
            return new object[] {
                    retVal};
        }
        
        private void OnDateTimeOnServerCompleted(object state) {
            if ((this.DateTimeOnServerCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.DateTimeOnServerCompleted(this, new DateTimeOnServerCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DateTimeOnServerAsync(DateTimeOnServerRequest request) {
            this.DateTimeOnServerAsync(request, null);
        }
        
        public void DateTimeOnServerAsync(DateTimeOnServerRequest request, object userState) {
            if ((this.onBeginDateTimeOnServerDelegate == null)) {
                this.onBeginDateTimeOnServerDelegate = new System.ServiceModel.ClientBase<MercuryWebServiceSoap>.BeginOperationDelegate(this.OnBeginDateTimeOnServer);
            }
            if ((this.onEndDateTimeOnServerDelegate == null)) {
                this.onEndDateTimeOnServerDelegate = new System.ServiceModel.ClientBase<MercuryWebServiceSoap>.EndOperationDelegate(this.OnEndDateTimeOnServer);
            }
            if ((this.onDateTimeOnServerCompletedDelegate == null)) {
                this.onDateTimeOnServerCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDateTimeOnServerCompleted);
            }
            base.InvokeAsync(this.onBeginDateTimeOnServerDelegate, new object[] {
                        request}, this.onEndDateTimeOnServerDelegate, this.onDateTimeOnServerCompletedDelegate, userState);
        }
        
        public MercuryRequestResponse MercuryRequest(MercuryRequestRequest request) {
            return base.Channel.MercuryRequest(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginMercuryRequest(MercuryRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginMercuryRequest(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public MercuryRequestResponse EndMercuryRequest(System.IAsyncResult result) {
            return base.Channel.EndMercuryRequest(result);
        }
        
        private System.IAsyncResult OnBeginMercuryRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            MercuryRequestRequest inValue = ((MercuryRequestRequest)(inValues[0]));
            return ((Garberex.MercuryWebServiceSoap)(this)).BeginMercuryRequest(inValue, callback, asyncState);
        }
        
        private object[] OnEndMercuryRequest(System.IAsyncResult result) {
            MercuryRequestResponse retVal = ((Garberex.MercuryWebServiceSoap)(this)).EndMercuryRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnMercuryRequestCompleted(object state) {
            if ((this.MercuryRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.MercuryRequestCompleted(this, new MercuryRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void MercuryRequestAsync(MercuryRequestRequest request) {
            this.MercuryRequestAsync(request, null);
        }
        
        public void MercuryRequestAsync(MercuryRequestRequest request, object userState) {
            if ((this.onBeginMercuryRequestDelegate == null)) {
                this.onBeginMercuryRequestDelegate = new System.ServiceModel.ClientBase<MercuryWebServiceSoap>.BeginOperationDelegate(this.OnBeginMercuryRequest);
            }
            if ((this.onEndMercuryRequestDelegate == null)) {
                this.onEndMercuryRequestDelegate = new System.ServiceModel.ClientBase<MercuryWebServiceSoap>.EndOperationDelegate(this.OnEndMercuryRequest);
            }
            if ((this.onMercuryRequestCompletedDelegate == null)) {
                this.onMercuryRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMercuryRequestCompleted);
            }
            base.InvokeAsync(this.onBeginMercuryRequestDelegate, new object[] {
                        request}, this.onEndMercuryRequestDelegate, this.onMercuryRequestCompletedDelegate, userState);
        }
        
        public MercuryRequest2Response MercuryRequest2(MercuryRequest2Request request) {
            return base.Channel.MercuryRequest2(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginMercuryRequest2(MercuryRequest2Request request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginMercuryRequest2(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public MercuryRequest2Response EndMercuryRequest2(System.IAsyncResult result) {
            return base.Channel.EndMercuryRequest2(result);
        }
        
        private System.IAsyncResult OnBeginMercuryRequest2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            MercuryRequest2Request inValue = ((MercuryRequest2Request)(inValues[0]));
            return ((Garberex.MercuryWebServiceSoap)(this)).BeginMercuryRequest2(inValue, callback, asyncState);
        }
        
        private object[] OnEndMercuryRequest2(System.IAsyncResult result) {
            MercuryRequest2Response retVal = ((Garberex.MercuryWebServiceSoap)(this)).EndMercuryRequest2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnMercuryRequest2Completed(object state) {
            if ((this.MercuryRequest2Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.MercuryRequest2Completed(this, new MercuryRequest2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void MercuryRequest2Async(MercuryRequest2Request request) {
            this.MercuryRequest2Async(request, null);
        }
        
        public void MercuryRequest2Async(MercuryRequest2Request request, object userState) {
            if ((this.onBeginMercuryRequest2Delegate == null)) {
                this.onBeginMercuryRequest2Delegate = new System.ServiceModel.ClientBase<MercuryWebServiceSoap>.BeginOperationDelegate(this.OnBeginMercuryRequest2);
            }
            if ((this.onEndMercuryRequest2Delegate == null)) {
                this.onEndMercuryRequest2Delegate = new System.ServiceModel.ClientBase<MercuryWebServiceSoap>.EndOperationDelegate(this.OnEndMercuryRequest2);
            }
            if ((this.onMercuryRequest2CompletedDelegate == null)) {
                this.onMercuryRequest2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMercuryRequest2Completed);
            }
            base.InvokeAsync(this.onBeginMercuryRequest2Delegate, new object[] {
                        request}, this.onEndMercuryRequest2Delegate, this.onMercuryRequest2CompletedDelegate, userState);
        }
    }
}
