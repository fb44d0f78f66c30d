// Stand-in for Boo.Lang.Runtime.RuntimeServices, the Boo runtime's dynamic helpers that the
// converted scripts call: op_Addition joins both values as text; Coerce converts a value to a type.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(object left, object right)
        {
            return Convert.ToString(left) + Convert.ToString(right);
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value))
                return value;
            if (toType == typeof(string))
                return value.ToString();
            return Convert.ChangeType(value, toType);
        }
    }
}
