using System;
using System.Reflection;
using Boo.Lang;
using Boo.Lang.Runtime;

/// <summary>
/// Wraps any delegate as an ICallable. Each argument given to Call is coerced to the delegate's
/// parameter type; extra arguments are dropped and missing ones take the type's default.
/// </summary>
public sealed class ActionCallable : ICallable
{
    private readonly Delegate action;

    public ActionCallable(Delegate action)
    {
        this.action = action;
    }

    public object Call(object[] args)
    {
        ParameterInfo[] parameters = action.Method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            values[i] = i < args.Length
                ? RuntimeServices.Coerce(args[i], type)
                : (type.IsValueType ? Activator.CreateInstance(type) : null);
        }
        return action.DynamicInvoke(values);
    }
}
