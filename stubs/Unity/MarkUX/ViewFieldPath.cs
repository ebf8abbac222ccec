// Stand-in for MarkUX's view field paths (outside Unity asset): turns () => A.B.C into a field path and sets it by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MarkUX
{
    internal static class ViewFieldPath
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void Set(View view, LambdaExpression field, object value)
        {
            Resolve(view, field, out object owner, out MemberInfo member);
            object converted = ConvertTo(value, MemberType(member), member.Name);
            if (member is FieldInfo f) f.SetValue(owner, converted);
            else ((PropertyInfo)member).SetValue(owner, converted, null);
            (owner as View)?.FieldChanged(member);
        }

        public static void Changed(View view, LambdaExpression field)
        {
            Resolve(view, field, out object owner, out MemberInfo member);
            (owner as View)?.FieldChanged(member);
        }

        /// <summary>
        /// Follows the path (with the captured this/locals left out) from the view; when the view has no such path,
        /// the owner is evaluated from the expression itself (ServerList.SetValue(() => ServerList.ComboBoxList.SelectedIndex, ..)).
        /// </summary>
        private static void Resolve(View view, LambdaExpression field, out object owner, out MemberInfo member)
        {
            List<string> names = Names(field);
            if (names.Count > 0 && TryFollow(view, names, out owner, out member)) return;

            if (!(Strip(field.Body) is MemberExpression body))
            {
                throw new ArgumentException("[MarkUX] The expression " + field + " does not name a view field.");
            }
            member = body.Member;
            owner = body.Expression == null ? null : Expression.Lambda(body.Expression).Compile().DynamicInvoke();
            if (owner == null && body.Expression != null)
            {
                throw new NullReferenceException("[MarkUX] The owner of " + member.Name + " in " + field + " is null.");
            }
        }

        private static List<string> Names(LambdaExpression field)
        {
            var names = new List<string>();
            Expression x = Strip(field.Body);
            while (x is MemberExpression m && !IsCaptured(m))
            {
                names.Insert(0, m.Member.Name);
                x = m.Expression == null ? null : Strip(m.Expression);
            }
            return names;
        }

        private static bool TryFollow(object root, List<string> names, out object owner, out MemberInfo member)
        {
            owner = root;
            member = null;
            for (int i = 0; i < names.Count; i++)
            {
                if (owner == null) return false;
                MemberInfo m = Find(owner.GetType(), names[i]);
                if (m == null) return false;
                if (i == names.Count - 1)
                {
                    member = m;
                    return true;
                }
                owner = m is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)m).GetValue(owner, null);
            }
            return false;
        }

        private static MemberInfo Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, Flags);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        /// <summary>A field of a compiler-made closure class is a captured local or the captured this.</summary>
        private static bool IsCaptured(MemberExpression m)
        {
            Type owner = m.Member.DeclaringType;
            return owner != null && owner.IsDefined(typeof(CompilerGeneratedAttribute), false);
        }

        private static Expression Strip(Expression e)
        {
            while (e is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked))
            {
                e = u.Operand;
            }
            return e;
        }

        private static Type MemberType(MemberInfo member)
        {
            return member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
        }

        internal static object ConvertTo(object value, Type type, string name)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (target.IsEnum)
                {
                    return value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
                }
                if (target == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                throw new InvalidCastException("[MarkUX] Can't set " + name + " (" + type.Name + ") to \"" + value + "\" (" + value.GetType().Name + ").", e);
            }
        }
    }
}
