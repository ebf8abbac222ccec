/*
 * Maps enum values to and from the text of their DescriptionAttribute. GetDescription falls back
 * to the value's name when there is no attribute, while GetEnumValueFromDescription throws when no
 * field matches.
 */
using System;
using System.ComponentModel;

namespace Jalberel.Shared.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription(this System.Enum element)
        {
            var type = element.GetType();

            // A combined flags value formats as "A, B", which names no single member, so the
            // lookup finds nothing and ToString is returned.
            var memInfo = type.GetMember(element.ToString());
            if (memInfo.Length > 0)
            {
                var attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return ((DescriptionAttribute)attributes[0]).Description;
                }
            }
            return element.ToString();
        }

        public static T GetEnumValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            var fields = type.GetFields();
            foreach (var field in fields)
            {
                var attribute = (DescriptionAttribute[]) field.GetCustomAttributes(typeof (DescriptionAttribute), false);
                // The comparison is exact and case-sensitive, and the first matching field
                // returned by GetFields wins.
                if (attribute != null && attribute.Length > 0 && attribute[0].Description == description)
                    return (T)System.Enum.Parse(typeof(T), field.Name);
            }
            throw new Exception("Not found");
        }
    }
}
