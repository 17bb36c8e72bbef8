/*
 * Carries the exception and the request URL given to ConnectionFailed subscribers when a request
 * or upload fails.
 */
using System;

namespace JalleVia.HttpConnect
{
    public class ExceptionEventArgs
    {
        public ExceptionEventArgs(Exception exception, string url)
        {
            Exception = exception;
            URL = url;
        }

        public Exception Exception { get; private set; }

        public string URL { get; private set; }
    }
}
