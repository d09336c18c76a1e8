/*
 * Supplies the argument types that CustomException<TExceptionArgs> carries, grouped into a proxy
 * set and a cruncher set. Each derives from ExceptionArgs, takes its text in the constructor and
 * overrides Message. CustomException's own Message then appends that text in parentheses to the
 * exception message whenever the args object is not null. All are marked Serializable, because
 * CustomException.GetObjectData writes the args object under the key "Args" and its serialization
 * constructor reads it back. AdaptorLayerExpArg adds the adaptor name, the method name and the
 * creation time to its text. SerializedException also holds an original exception.
 */
using System;

namespace Pritatro.Common.CustomExp.ProxyExp
{
    #region Proxy Custom Exception

    /// <summary>
    /// Holds one message string fixed at construction. Most types in this file share this shape and
    /// differ only in type, which selects the CustomException&lt;T&gt; that a catch clause matches.
    /// </summary>
    [Serializable]
    public sealed class EnableFeaturesException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public EnableFeaturesException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                // The ?? falls back to ExceptionArgs' empty string. So a CustomException with
                // message "Enable failed" and args built from null reads "Enable failed () ".
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class AppFrameworkExp : ExceptionArgs
    {
        private readonly string _errorMsg;

        public AppFrameworkExp(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {

                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class ProxyCoreExpArg : ExceptionArgs
    {
        private readonly string _errorMsg;

        public ProxyCoreExpArg(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {

                return _errorMsg ?? base.Message;
            }
        }
    }

    /// <summary>
    /// Custom Exception args for Adaptor Layers like CCC, CMD_CPS and iTMServer
    /// </summary>
    [Serializable]
    public sealed class AdaptorLayerExpArg : ExceptionArgs
    {
        private readonly string _methodName;
        private readonly string _errorMsg;
        private readonly AdaptorName _adaptorName;
        /// <summary>
        /// Captured at construction in local time, so the timestamp shows when the args were built,
        /// not when Message is read.
        /// </summary>
        private readonly DateTime _time;

        /// <summary>
        /// No argument is checked; a null methodName is concatenated as an empty string.
        /// </summary>
        public AdaptorLayerExpArg(AdaptorName adaptorName, string methodName, string errorMsg)
        {
            _adaptorName = adaptorName;
            _methodName = methodName;
            _errorMsg = errorMsg;
            _time = DateTime.Now;
        }

        public override string Message
        {
            get
            {
                // Only the error message decides the format: when it is null, the adaptor and
                // method are dropped and an empty string comes back.
                if (_errorMsg != null)
                {
                    // For RMClient, method "Open" and message "timeout", this gives "[AdaptorName]
                    // = RMClient || [MethodName] = Open || [Msg] = timeout || [TimeStamp] = "
                    // followed by the creation time in the current culture's long time format.
                    return "[AdaptorName] = " + _adaptorName.ToString() + " || [MethodName] = " + _methodName + " || [Msg] = " + _errorMsg + " || [TimeStamp] = " + _time.ToLongTimeString();
                }

                return base.Message;
            }
        }
    }

    [Serializable]
    public sealed class ValidationException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public ValidationException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class ReadDevieException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public ReadDevieException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class WriteDeviceException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public WriteDeviceException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class ReadExtendedDeviceInfoException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public ReadExtendedDeviceInfoException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class SwitchOverException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public SwitchOverException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    #endregion
}

namespace Pritatro.Common.CustomExp.CruncherExp
{
    #region Cruncher Exception

    /// <summary>
    /// The cruncher-side args follow the same message-or-empty pattern as the single-string
    /// proxy-side ones.
    /// </summary>
    [Serializable]
    public sealed class CpsFaultException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public CpsFaultException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class CpDataFaultException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public CpDataFaultException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class CpsCrashedException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public CpsCrashedException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }

    [Serializable]
    public sealed class SerializedException : ExceptionArgs
    {
        private readonly string _errorMsg;

        /// <summary>
        /// Not readonly, because OrginalException can replace it after construction.
        /// </summary>
        private Exception _orgExp;

        /// <summary>
        /// Keeps the given exception as it is; it plays no part in Message.
        /// </summary>
        public SerializedException(string msg, Exception orgExp)
        {
            _errorMsg = msg;
            _orgExp = orgExp;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }

        /// <summary>
        /// Gives callers the wrapped exception. CustomException's Message uses only the text, and
        /// the field is private, so the original is reached only through this property.
        /// </summary>
        public Exception OrginalException
        {
            get
            {
                return _orgExp;
            }
            set
            {
                _orgExp = value;
            }
        }
    }

    /// <summary>
    /// Not JPDP Job issue
    /// </summary>
    [Serializable]
    public sealed class JobNotSupportedException : ExceptionArgs
    {
        private readonly string _errorMsg;

        public JobNotSupportedException(string msg)
        {
            _errorMsg = msg;
        }

        public override string Message
        {
            get
            {
                return _errorMsg ?? base.Message;
            }
        }
    }


    #endregion
}
