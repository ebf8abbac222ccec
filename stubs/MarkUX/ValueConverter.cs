// Stand-in for MarkUX's ValueConverter base class (outside Unity asset). It names the game's own MarkUX.ValueConverterContext,
// so it is compiled into Assets.csproj from here rather than into the Unity stand-in project.
using System;
using System.Globalization;

namespace MarkUX.ValueConverters
{
    /// <summary>Converts markup or code values to the type in _type; derived converters override Convert.</summary>
    public class ValueConverter
    {
        protected Type _type;

        public Type Type => _type;

        public virtual ConversionResult Convert(object value, ValueConverterContext context)
        {
            if (value == null)
            {
                return new ConversionResult(_type != null && _type.IsValueType ? Activator.CreateInstance(_type) : null);
            }
            if (_type == null || _type.IsInstanceOfType(value))
            {
                return new ConversionResult(value);
            }
            try
            {
                if (_type.IsEnum)
                {
                    return new ConversionResult(value is string s ? Enum.Parse(_type, s, true) : Enum.ToObject(_type, value));
                }
                return new ConversionResult(System.Convert.ChangeType(value, _type, CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                return ConversionFailed(value, e);
            }
        }

        protected ConversionResult ConversionFailed(object value, Exception e)
        {
            string typeName = _type != null ? _type.Name : "?";
            return new ConversionResult(false, "Can't convert value \"" + value + "\" to " + typeName + ": " + e.Message);
        }
    }
}
