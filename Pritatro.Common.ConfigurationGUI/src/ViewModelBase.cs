/*
 * Base for view models that raise INotifyPropertyChanged events. Subclasses can name a property
 * either by string or by a lambda such as () => Status.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Pritatro.Common.ConfigurationGUI
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        protected ViewModelBase()
        {
        }

        #region Utilities
        /// <summary>
        /// The lambda is never run; only its member name is taken, so renaming the property keeps
        /// the event name in step.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first avoids a null call if the last handler
            // unsubscribes between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The body must be a plain member access; a lambda such as () => a + b fails the cast
            // and throws InvalidCastException.
            return ((MemberExpression)action.Body).Member.Name;
        }
        #endregion

        #region Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Dispose members
        /// <summary>
        /// Only calls OnDispose, which does nothing unless a subclass overrides it.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// SubClasses may inherit this
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        #endregion
    }
}
