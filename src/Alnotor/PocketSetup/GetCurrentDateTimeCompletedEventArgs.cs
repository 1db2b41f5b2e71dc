using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace Alnotor.PocketSetup
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetCurrentDateTimeCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetCurrentDateTimeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DateTime Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (DateTime)this.results[0];
            }
        }
    }
}
