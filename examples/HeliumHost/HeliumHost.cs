/*
 * Finds a class by its ProgId among the DLLs beside the executable, creates it, and calls its
 * methods or properties by name with string arguments converted by reflection. Main splits the
 * command line into calls at each "--", Invoke picks the member, Convert turns each string into
 * its parameter type, and Describe prints results and ref values. Interface parameters receive a
 * Printer proxy that logs each callback, and ProgId{...} arguments build objects through Create
 * and Invoke recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace HeliumHost
{
    /// <summary>
    /// Does the Helium program's part: creates a COM class by its ProgId and calls its methods late bound, by name.
    /// HeliumHost ProgId Method [args...] [-- Method [args...]]...
    /// An argument for a callback or notification parameter gets a printing object that answers true;
    /// ProgId{Property=Value;...} creates that class and sets its properties.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // At least a ProgId and one member name are needed; the exit code is 2 for usage and 0
            // after all calls.
            if (args.Length < 2)
            {
                Console.WriteLine("HeliumHost <ProgId> <Method> [args...] [-- <Method> [args...]]...");
                return 2;
            }
            object target = Create(args[0]);
            var call = new List<string>();
            // Appending "--" lets the last call run through the same flush as the others; each
            // call's first word is the member name and the rest are its arguments.
            foreach (string arg in args.Skip(1).Concat(new[] { "--" }))
            {
                if (arg != "--")
                {
                    call.Add(arg);
                    continue;
                }
                Console.WriteLine("{0}: {1}", call[0], Describe(Invoke(target, call[0], call.Skip(1).ToArray())));
                call.Clear();
            }
            return 0;
        }

        public static object Create(string progId)
        {
            // Only *.dll files in the base directory are scanned. A file that fails to load or to
            // list its types is skipped, and the first class whose ProgId matches exactly is
            // created with its parameterless constructor.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (Exception) { continue; }
                foreach (Type t in types)
                {
                    var attr = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                    if (attr != null && attr.Value == progId)
                        return Activator.CreateInstance(t);
                }
            }
            throw new ArgumentException("No class with the ProgId " + progId);
        }

        public static object Invoke(object target, string name, string[] args)
        {
            // Methods are matched by name and argument count only, taking the first listed.
            // Failing that, the name is tried as a property: no argument reads it, and one
            // argument sets it and echoes the text.
            MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                PropertyInfo property = target.GetType().GetProperty(name);
                if (property == null)
                    throw new MissingMethodException(target.GetType().Name, name);
                if (args.Length == 0)
                    return property.GetValue(target, null);
                property.SetValue(target, Convert(args[0], property.PropertyType), null);
                return args[0];
            }
            ParameterInfo[] parameters = method.GetParameters();
            // Reflection writes ref and out results back into values, which is why they are
            // printed from that array after the call.
            object[] values = parameters.Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = method.Invoke(target, values);
            for (int i = 0; i < parameters.Length; i++)
                if (parameters[i].ParameterType.IsByRef)
                    Console.WriteLine("  {0} = {1}", parameters[i].Name, Describe(values[i]));
            return method.ReturnType == typeof(void) ? "done" : result;
        }

        private static object Convert(string arg, Type type)
        {
            // Order matters: ref types are unwrapped, strings pass through, enums parse by name
            // ignoring case, and primitives, decimal and DateTime use the invariant culture, so
            // "1.5" as Double is 1.5 on any locale.
            if (type.IsByRef)
                type = type.GetElementType();
            if (type == typeof(string))
                return arg;
            if (type.IsEnum)
                return Enum.Parse(type, arg, true);
            if (type.IsPrimitive || type == typeof(decimal) || type == typeof(DateTime))
                return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            int brace = arg.IndexOf('{');
            // Name{A=1;B=x} creates Name through Create and sets A and B through Invoke, which
            // tries a one-argument method of that name before the property; brace > 0 requires a
            // non-empty ProgId.
            if (brace > 0 && arg.EndsWith("}"))
            {
                object value = Create(arg.Substring(0, brace));
                foreach (string pair in arg.Substring(brace + 1, arg.Length - brace - 2).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    Invoke(value, pair.Substring(0, pair.IndexOf('=')), new[] { pair.Substring(pair.IndexOf('=') + 1) });
                return value;
            }
            if (type.IsInterface)
                return new Printer(type).GetTransparentProxy();
            throw new ArgumentException("Cannot pass '" + arg + "' as " + type.Name);
        }

        public static string Describe(object value)
        {
            // Scalars print through ToString, and collections recurse into each element. Other
            // objects list their properties, interface ones included, once per name and without
            // indexers.
            if (value == null || value is string || value.GetType().IsPrimitive || value is Enum || value is DateTime)
                return value == null ? "(null)" : value.ToString();
            if (value is IEnumerable)
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Describe)) + "]";
            var props = value.GetType().GetInterfaces().Concat(new[] { value.GetType() }).SelectMany(t => t.GetProperties())
                .Where(p => p.GetIndexParameters().Length == 0).GroupBy(p => p.Name).Select(g => g.First());
            return "{" + string.Join("; ", props.Select(p => p.Name + "=" + Describe(p.GetValue(value, null)))) + "}";
        }

        /// <summary>
        /// The callback and notification object: prints every call it receives and answers true
        /// </summary>
        private class Printer : RealProxy
        {
            public Printer(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Console.WriteLine("  {0}({1})", call.MethodName, string.Join(", ", call.Args.Select(Describe)));
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                // Bool calls answer true, other value types their default (0 for int), and void or
                // reference calls null; no out arguments are returned.
                object result = type == typeof(bool) ? true : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
