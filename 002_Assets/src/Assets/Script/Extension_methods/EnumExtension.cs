/*
 * Looks up enum values by text and converts Unity's runtime platform into the shared Platform
 * enum. GetValueFromDescription works by reflection over any enum. ToPlatform is a plain switch.
 */
using System;
using System.Reflection;
using UnityEngine;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;

namespace Assets.Script.Extension_methods
{
    public static class EnumExtension
    {
        /// <summary>
        /// Matching is an exact, case-sensitive string comparison. A field that has a
        /// DescriptionAttribute is matched only by its description, never by its name: a member Foo
        /// marked [Description("Bar")] is found by "Bar" but not by "Foo". Fields without the
        /// attribute are matched by name. The first field that matches is returned.
        /// </summary>
        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            if (!type.IsEnum)
            {
                // T must be an enum type. Any other type is rejected before any reflection is
                // done.
                throw new InvalidOperationException();
            }
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                System.ComponentModel.DescriptionAttribute attribute
                    = Attribute.GetCustomAttribute(fieldInfo,
                        typeof(System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description == description)
                    {
                        return (T)fieldInfo.GetValue(null);
                    }
                }
                else
                {
                    if (fieldInfo.Name == description)
                    {
                        return (T)fieldInfo.GetValue(null);
                    }
                }
            }
            // Reached when no field matched, including when description is null.
            throw new ArgumentException("Not found.", "description");
        }

        /// <summary>
        /// Any platform not listed maps to Platform.Unknown.
        /// </summary>
        public static Platform ToPlatform(this RuntimePlatform runtimePlatform)
        {
            // Both editor platforms map to Editor, and the desktop and WP8 players both map to
            // Windows.
            switch (runtimePlatform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    return Platform.Editor;
                case RuntimePlatform.IPhonePlayer:
                    return Platform.Ios;
                case RuntimePlatform.Android:
                    return Platform.Android;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WP8Player:
                    return Platform.Windows;
            }

            return Platform.Unknown;
        }
    }
}
