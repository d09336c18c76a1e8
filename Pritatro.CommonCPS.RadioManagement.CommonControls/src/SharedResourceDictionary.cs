/*
 * Resource dictionary that loads each Source Uri once while that loaded instance is still alive.
 * Later instances with the same Uri merge the cached instance instead of loading the file again.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class SharedResourceDictionary :ResourceDictionary
    {
        /// <summary>
        /// Static map shared by all instances, keyed by Uri. Weak references let a loaded
        /// dictionary be collected; its entry stays until the same Uri is set again.
        /// </summary>
        private static Dictionary<Uri, WeakReference> _sharedDictionaries = new Dictionary<Uri, WeakReference>();

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public new Uri Source
        {
            get { return _sourceUri; }
            set
            {
                _sourceUri = value;  
                // Source must not be null, because Dictionary rejects null keys. A Uri seen for
                // the first time is loaded into this instance.
                if (!_sharedDictionaries.ContainsKey(_sourceUri))
                {
                    AddToCache();
                }
                else
                {
                    var wr = _sharedDictionaries[_sourceUri];

                    // A live cached dictionary is merged as-is. In that case base.Source stays
                    // unset and the getter still returns the Uri. A collected one makes this
                    // instance load and take over the entry.
                    if (wr != null && wr.IsAlive)
                        this.MergedDictionaries.Add((ResourceDictionary)wr.Target);
                    else
                        AddToCache();
                }
            }
        }

        private Uri _sourceUri;

        /// <summary>
        /// Adds to cache.
        /// </summary>
        private void AddToCache()
        {
            // Loading goes through the base Source, and only this path reads the file.
            base.Source = _sourceUri;
            if (_sharedDictionaries.ContainsKey(_sourceUri))
            {
                // Removing any stale entry before Add avoids the duplicate-key exception that
                // Dictionary.Add throws.
                _sharedDictionaries.Remove(_sourceUri);
            }
                
            _sharedDictionaries.Add(_sourceUri, new WeakReference(this));
        }
    }
}
