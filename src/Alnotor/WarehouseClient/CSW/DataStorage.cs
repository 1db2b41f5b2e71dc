using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Alnotor.PocketSetup;

namespace Alnotor.WarehouseClient.CSW
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "DataStorageSoap", Namespace = "http://tempuri.org/")]
    public class DataStorage : SoapHttpClientProtocol
    {
        private SendOrPostCallback GetCurrentDateTimeOperationCompleted;

        public event GetCurrentDateTimeCompletedEventHandler GetCurrentDateTimeCompleted;

        [SoapDocumentMethod("http://tempuri.org/CheckConnection", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CheckConnection()
        {
            this.Invoke("CheckConnection", new object[0]);
        }

        [SoapDocumentMethod("http://tempuri.org/GetEnvironment", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Alnotor.Warehouse.Environment GetEnvironment()
        {
            object[] results = this.Invoke("GetEnvironment", new object[0]);
            return (Alnotor.Warehouse.Environment)results[0];
        }

        public IAsyncResult BeginGetEnvironment(AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetEnvironment", new object[0], callback, asyncState);
        }

        public Alnotor.Warehouse.Environment EndGetEnvironment(IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return (Alnotor.Warehouse.Environment)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetCurrentDateTime", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DateTime GetCurrentDateTime()
        {
            object[] results = this.Invoke("GetCurrentDateTime", new object[0]);
            return (DateTime)results[0];
        }

        public void GetCurrentDateTimeAsync()
        {
            if (this.GetCurrentDateTimeOperationCompleted == null)
            {
                this.GetCurrentDateTimeOperationCompleted = new SendOrPostCallback(this.OnGetCurrentDateTimeOperationCompleted);
            }
            this.InvokeAsync("GetCurrentDateTime", new object[0], this.GetCurrentDateTimeOperationCompleted, null);
        }

        private void OnGetCurrentDateTimeOperationCompleted(object arg)
        {
            if (this.GetCurrentDateTimeCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.GetCurrentDateTimeCompleted(this, new GetCurrentDateTimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetCurrentDateTimeCompletedEventHandler(object sender, GetCurrentDateTimeCompletedEventArgs e);
}
