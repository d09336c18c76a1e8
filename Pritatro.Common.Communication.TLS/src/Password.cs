namespace Pritatro.Common.Communication.TLS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security;
    using Org.BouncyCastle.OpenSsl;

    /// <summary>
    /// BouncyCastle implementation of a <see cref="IPasswordFinder"/> using <see cref="SecureString"/>.
    /// </summary>
    internal class Password : IPasswordFinder, IDisposable
    {
        private readonly SecureString _password;

        /// <summary>
        /// Takes <see cref="password"/> and stores it in <see cref="_password"/> field.
        /// </summary>
        /// <param name="password">password in a form of <see cref="SecureString"/></param>
        public Password(SecureString password)
        {
            // Stores a copy so that disposing the caller's SecureString does not clear this one.
            _password = password.Copy();
        }

        /// <summary>
        /// Takes <see cref="password"/> and stores it in <see cref="_password"/> field.
        /// </summary>
        /// <param name="password">password in a form of <see cref="string"/></param>
        public Password(string password)
        {
            _password = new SecureString();
            // Copies characters one at a time. A null password throws here.
            password.ToList().ForEach(c => _password.AppendChar(c));
        }

        /// <summary>
        /// Takes <see cref="password"/> and stores it in <see cref="_password"/> field.
        /// </summary>
        /// <param name="password">password in a form of <see cref="IEnumerable{T}"/>, where T is char</param>
        public Password(IEnumerable<char> password)
        {
            _password = new SecureString();
            password.ToList().ForEach(c => _password.AppendChar(c));
        }

        /// <summary>
        /// Unmanages <see cref="_password"/> and returns password in a form of an array.
        /// </summary>
        /// <returns>password as <see cref="char"/> array</returns>
        public char[] GetPassword()
        {
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                // The password is copied into unmanaged ANSI memory, so characters outside the
                // ANSI code page may not survive.
                intPtr = Marshal.SecureStringToGlobalAllocAnsi(_password);
                // The returned char[] is managed memory that the caller owns, and it is not
                // cleared here.
                return Marshal.PtrToStringAnsi(intPtr)?.ToCharArray();
            }
            finally
            {
                // Zeroes and frees the unmanaged copy even when the conversion throws.
                Marshal.ZeroFreeGlobalAllocAnsi(intPtr);
            }
        }

        /// <summary>
        /// Clears the contents at the <see cref="_password"/> buffer and releases the <see cref="SecureString"/>.
        /// </summary>
        public void Dispose()
        {
            // After this, GetPassword throws ObjectDisposedException.
            _password.Dispose();
        }
    }
}
