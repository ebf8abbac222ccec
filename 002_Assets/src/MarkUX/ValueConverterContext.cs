namespace MarkUX
{
    using UnityEngine;

    /// <summary>
    /// Contains the information that a value converter usually
    /// uses to convert the given input value to an output value.
    /// </summary>
    public class ValueConverterContext
    {
        /// <summary>
        /// This is a single shared instance, so setting BaseDirectory on it changes the value for
        /// every caller using Empty.
        /// </summary>
        public static ValueConverterContext Empty = new ValueConverterContext();
        
        private string _baseDirectory;
        
        public string BaseDirectory
        {
            get { return _baseDirectory; }
            set { _baseDirectory = value; }
        }
    }
}
