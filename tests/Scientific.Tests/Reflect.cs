using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Scientific.Tests
{
    /// <summary>
    /// Reaches the parts' private members by reflection, for tests that begin behind a licence or
    /// password check.
    /// </summary>
    internal static class Reflect
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>Calls a method on a type (static) or an object, the overload chosen by the arguments.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            // The first method whose arguments all fit is taken. A null fits any parameter, and a
            // by-ref parameter accepts any argument. If nothing fits, First throws.
            MethodInfo info = type.GetMethods(All).First(m => m.Name == method && m.GetParameters().Length == args.Length
                && m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a) || p.ParameterType.IsByRef).All(ok => ok));
            try
            {
                return info.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                // The inner exception is rethrown with its stack trace, so tests see the part's
                // own exception. The throw after it is never reached.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        public static object Get(object target, string member)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            FieldInfo field = type.GetField(member, All);
            // A field takes precedence over a property with the same name. If neither exists, the
            // property lookup returns null and this throws.
            return field != null ? field.GetValue(instance) : type.GetProperty(member, All).GetValue(instance);
        }

        public static void Set(object target, string member, object value)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            FieldInfo field = type.GetField(member, All);
            if (field != null) field.SetValue(instance, value); else type.GetProperty(member, All).SetValue(instance, value);
        }

        /// <summary>
        /// The ErrorNumber property is read by name, so any exception type that has it can be used.
        /// </summary>
        public static int ErrorNumber(Exception ex) => (int)ex.GetType().GetProperty("ErrorNumber").GetValue(ex);
    }
}
