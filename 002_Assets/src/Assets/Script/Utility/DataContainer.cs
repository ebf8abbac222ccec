/*
 * Holds one untyped value on a GameObject and casts it to the requested type when read.
 */
using UnityEngine;

namespace Assets.Script.Utility
{
    public class DataContainer : MonoBehaviour
    {
        object _value;
        public void SetValue(object value)
        {
            _value = value;
        }

        public T GetValue<T>()
        {
            return (T) _value;
        }
    }
}
