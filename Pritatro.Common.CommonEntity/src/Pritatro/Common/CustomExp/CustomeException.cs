using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Pritatro.Common.CustomExp
{
    /// <summary>
    /// Generic wrapper exception whose extra detail lives in a typed args object, so callers can
    /// catch on the args type. The args type must itself be serializable for the serialization
    /// constructor and GetObjectData to round-trip.
    /// </summary>
    [Serializable]
    public sealed class CustomException<TExceptionArgs> : Exception, ISerializable where TExceptionArgs : ExceptionArgs
    {
        #region private field

        /// <summary>
        /// Key under which the args are stored in SerializationInfo; GetObjectData and the
        /// serialization constructor must use the same key.
        /// </summary>
        private const string CArgs = "Args";
        private readonly TExceptionArgs _mArgs;

        #endregion

        #region properties

        public TExceptionArgs Args
        {
            get
            {
                return _mArgs;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        ///  Constructor of CustomException
        /// </summary>
        /// <param name="message">Here you can input the error message of your own.If <see langword="null"/> ,then just show the args info.</param>
        /// <param name="innerException">This parameter allow user, rethrown the systemException or other customException into your Exception.</param>
        public CustomException(string message = null, Exception innerException = null) : this(default(TExceptionArgs), message, innerException) {}

        /// <summary>
        /// Constructor of CustomException
        /// </summary>
        /// <param name="args">It allow user to customlize the args of your exception.</param>
        /// <param name="message">Here you can input the error message of your own.If <see langword="null"/> ,then just show the args info.</param>
        /// <param name="innerException">This parameter allow user, rethrown the systemException or other customException into your Exception.</param>
        public CustomException(TExceptionArgs args, string message = null, Exception innerException = null)
            : base(message, innerException)
        {
            _mArgs = args;
        }

        /// <summary>
        /// Constructor to implement the ISerializable interface.Backup function.
        /// </summary>
        /// <param name="info">Needed when serializing the object.</param>
        /// <param name="context">Needed when serializing the object.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        private CustomException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back what GetObjectData stored under CArgs; renaming the key breaks
            // deserialization of existing payloads.
            _mArgs = (TExceptionArgs)info.GetValue(CArgs, typeof(TExceptionArgs));
        }

        #endregion

        #region public method

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Args are written before the base data; the order is not significant because values
            // are read by key.
            info.AddValue(CArgs, _mArgs);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Override

        public override string Message
        {
            get
            {
                // userdefined's message
                var message = base.Message;

                //  Extend args message.
                if (_mArgs != null)
                {
                    // Example: base message "Write failed" with args message "timeout" gives
                    // "Write failed (timeout) ", including the trailing space.
                    return message + " (" + _mArgs.Message + ") ";
                }

                return message;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // The cast yields null when obj is null or a different type; exp is checked for
            // null before it is dereferenced.
            var exp = obj as CustomException<TExceptionArgs>;

            if (exp == null)
            {
                return false;
            }

            // Requires equal args and base equality; base equality is reference equality, so the
            // args comparison never turns a distinct instance into an equal one.
            return Equals(_mArgs, exp._mArgs) && base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Left as the base reference hash, which stays consistent with Equals because that
            // also needs reference equality.
            return base.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Base for all exception args; an empty message makes the wrapper show only its own message
    /// text.
    /// </summary>
    [Serializable]
    public abstract class ExceptionArgs
    {
        public virtual string Message
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
