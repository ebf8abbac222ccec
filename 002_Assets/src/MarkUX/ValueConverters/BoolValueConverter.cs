namespace MarkUX.ValueConverters
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Converts any <code>input</code> value that is not <code>null</code> and
    /// not of type string to a boolean via <code>System.Convert.ToBoolean()</code>.
    /// For a string <code>input</code> value, the converter only uses the string's
    /// boolean value if the string is either "true" or "false". Otherwise, the
    /// converter fails.
    /// </summary>
    public class BoolValueConverter : ValueConverter
    {
        public BoolValueConverter()
        {
            // _type is the target type that this converter produces.
            _type = typeof(Boolean);
        }

        public override ConversionResult Convert(object value, ValueConverterContext context)
        {
            // Null input is passed to the base converter, which decides the result.
            if (value == null)
            {
                return base.Convert(value, context);
            }

            // A string input value must be handled separately. The reason we're
            // not simply using System.Convert.ToBoolean() here is that this
            // method does not produce a <code>FormatException</code> in case the
            // string can't be converted to a bool, but simply returns false for
            // any value different to "true". We explicitly must check for either
            // "true" or "false" to avoid accepting values such as "3453613" and
            // treating it as <code>true</code>.
            if (value.GetType() == typeof(string))
            {
                var stringValue = (string) value;
                try
                {
                    // Boolean.Parse ignores case and surrounding whitespace, so " TRUE " gives
                    // true, while "1" or "yes" fail.
                    bool boolValue = Boolean.Parse(stringValue);
                    return new ConversionResult(boolValue);
                }
                catch (Exception exception)
                {
                    return ConversionFailed(value, exception);
                }
            }

            // Numbers convert as nonzero to true and zero to false. Types without a bool
            // conversion throw, and that is reported as a conversion failure.
            try
            {
                // InvariantCulture keeps the result independent of the current culture.
                var boolValue = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return new ConversionResult(boolValue);
            }
            catch (Exception exception)
            {
                return ConversionFailed(value, exception);
            }
        }
    }
}
