// Stand-in for Boo.Lang.Runtime.RuntimeServices, the Boo runtime's dynamic helpers: Coerce
// converts a value to a type.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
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
