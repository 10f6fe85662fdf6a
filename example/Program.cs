// The start: does the engine's part and no more. Starts a game server stand-in for each port of the server list,
// builds the scene's three objects, runs frames in real time (30 a second) and between them the commands typed on
// standard input, one a line, until "quit" or the end of input (see README.md).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Runs setup once, then a loop where each pass runs one frame followed by at most one command,
    /// so a script of N commands takes at least N frames.
    /// </summary>
    static void Main()
    {
        foreach (int port in AssetBundleDownloader.Instance().serverConfigList.Select(s => s.port).Distinct())
            new GameServer(port);
        new GameObject("GameDirector").AddComponent<GameDirector>();
        new GameObject("ThailandSDKManager").AddComponent<ThailandSDKManager>();
        new GameObject("SDKManager_Tw").AddComponent<SDKManager_Tw>();

        // Console lines reach the frame loop through this queue, filled by a reader thread, so the
        // loop never blocks on input.
        var commands = new BlockingCollection<string>();
        // A background thread, so a reader still blocked in ReadLine does not keep the process
        // alive once Main returns.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line.Trim());
            // Marks the end of input; IsCompleted becomes true once the queue is also empty.
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (true)
        {
            // 1000 / 30 is integer division, so each pass sleeps 33 ms, and the frame rate sits a
            // little under 30 a second once frame work is added.
            Thread.Sleep(1000 / 30);
            double now = clock.Elapsed.TotalSeconds;
            // The frame gets the measured seconds since the last pass, not a fixed 1/30, for
            // example about 0.034 when nothing else is slow.
            MonoBehaviour.RunFrame((float)(now - last));
            last = now;
            string command;
            // While a wait runs, TryTake is skipped, so commands stay queued while frames keep
            // going.
            if (now < waitUntil || !commands.TryTake(out command))
            {
                // End of input quits only after every queued line has run and any wait is over; a
                // last line "wait 2" keeps frames running two more seconds.
                if (commands.IsCompleted && now >= waitUntil)
                    return;
                continue;
            }
            // Returns at once, leaving any later lines unrun.
            if (command == "quit")
                return;
            // "wait 0.5" sets waitUntil half a second past now; InvariantCulture makes the dot the
            // decimal mark in any locale.
            if (command.StartsWith("wait "))
                waitUntil = now + double.Parse(command.Substring(5), CultureInfo.InvariantCulture);
            else if (command != string.Empty)
                Execute(command);
        }
    }

    /// <summary>NAME [MEMBER [ARGS]]: NAME is a GameObject (its components' members) or a class (its static
    /// members, or those of its singleton).</summary>
    static void Execute(string command)
    {
        // At most three parts, so the args keep their spaces: "GUIGlobalEvent OnSelectServer 2"
        // gives the name, the member and "2".
        string[] words = command.Split(new[] { ' ' }, 3);
        string member = words.Length > 1 ? words[1] : null;
        string args = words.Length > 2 ? words[2] : string.Empty;
        object[] targets;
        // A GameObject of that name wins over a class of the same name.
        GameObject go = GameObject.Find(words[0]);
        if (go != null)
        {
            Console.WriteLine(go.name + (go.activeSelf ? " (active)" : " (hidden)"));
            // Components are tried in order, and the first one that has the member takes the
            // command.
            targets = go.GetComponents<Component>();
        }
        else
        {
            // Classes are matched by simple name in the assembly holding GameDirector, and the
            // first match is taken.
            Type type = typeof(GameDirector).Assembly.GetTypes().FirstOrDefault(t => t.Name == words[0]);
            if (type == null)
            {
                Console.WriteLine("Unknown: " + words[0]);
                return;
            }
            MethodInfo instance = type.GetMethod("Instance", Type.EmptyTypes);
            // The singleton is looked for as a public parameterless Instance() method, then a
            // public field named instance, then a property named CommIns; with none of these, or a
            // null value, the Type itself is the target and only static members can be reached.
            MemberInfo single = (MemberInfo)instance ?? type.GetField("instance") ?? (MemberInfo)type.GetProperty("CommIns");
            targets = new object[] { (single == null ? null : GetValue(single, null)) ?? type };
        }
        try
        {
            foreach (object target in targets)
            {
                // With no member every target is printed; with a member, the first target that has
                // it ends the command.
                if (member == null)
                    PrintAll(target);
                else if (Use(target, member, args))
                    return;
            }
            // Reached only when no target had the member.
            if (member != null)
                Console.WriteLine("No member " + member);
        }
        catch (TargetInvocationException e)
        {
            // Exceptions thrown inside an invoked method arrive wrapped, so the inner one is
            // printed.
            Console.WriteLine("Error: " + e.InnerException);
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e.Message);
        }
    }

    static bool Use(object target, string name, string args)
    {
        // A Type target means only static members are searched, read and set.
        Type type = target as Type ?? target.GetType();
        BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (target is Type ? 0 : BindingFlags.Instance);
        // Only the name is matched, so among overloads the first one GetMethods returns is used.
        MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == name);
        if (method != null)
        {
            object result = method.Invoke(method.IsStatic ? null : target, Convert(method.GetParameters(), args));
            // An IEnumerator result is run as a coroutine on the target rather than printed.
            if (result is IEnumerator)
                ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            else if (method.ReturnType != typeof(void))
                Console.WriteLine(Format(result));
            return true;
        }
        // Without a method of that name, a field is tried before a property.
        MemberInfo member = (MemberInfo)type.GetField(name, flags) ?? type.GetProperty(name, flags);
        if (member == null)
            return false;
        object value = GetValue(member, target);
        Type valueType = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
        // A delegate member is called with the args converted to its Invoke parameters, so
        // "GUIGlobalEvent OnSelectServer 2" passes 2 to the handler.
        if (typeof(Delegate).IsAssignableFrom(valueType))
        {
            if (value == null)
                Console.WriteLine(name + " has no handler");
            else
                ((Delegate)value).DynamicInvoke(Convert(valueType.GetMethod("Invoke").GetParameters(), args));
        }
        else if (args == string.Empty)
            Console.WriteLine(name + " = " + Format(value));
        else if (member is FieldInfo)
            ((FieldInfo)member).SetValue(target is Type ? null : target, ConvertOne(args, valueType));
        else
            ((PropertyInfo)member).SetValue(target is Type ? null : target, ConvertOne(args, valueType));
        // True means the member was found and then read, written or called.
        return true;
    }

    /// <summary>The args split to the parameters, the last taking the rest of the line.</summary>
    static object[] Convert(ParameterInfo[] parameters, string args)
    {
        // Splits into at most one piece per parameter, so the last piece takes the rest: two
        // parameters and "a b c" give "a" and "b c". An empty args string still yields one empty
        // piece for the first parameter.
        string[] words = parameters.Length == 0 ? new string[0] : args.Split(new[] { ' ' }, parameters.Length);
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            // Missing pieces take the parameter's default value, or else the conversion of an
            // empty string.
            if (i < words.Length)
                values[i] = ConvertOne(words[i], parameters[i].ParameterType);
            else
                values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : ConvertOne(string.Empty, parameters[i].ParameterType);
        }
        return values;
    }

    /// <summary>
    /// Strings pass unchanged, enums parse by name, and a Component type names a GameObject; all
    /// else goes through ChangeType with InvariantCulture, so "1.5" parses the same in any locale.
    /// </summary>
    static object ConvertOne(string text, Type type)
    {
        if (type == typeof(string) || type == typeof(object))
            return text;
        if (type.IsEnum)
            return Enum.Parse(type, text);
        if (typeof(Component).IsAssignableFrom(type))
        {
            // The named GameObject and the component are each made when missing, so this argument
            // is never null.
            GameObject go = GameObject.Find(text) ?? new GameObject(text);
            return go.GetComponent(type) ?? go.AddComponent(type);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static object GetValue(MemberInfo member, object target)
    {
        // Static members take a null target.
        target = target is Type ? null : target;
        if (member is MethodInfo)
            return ((MethodInfo)member).Invoke(target, null);
        if (member is FieldInfo)
            return ((FieldInfo)member).GetValue(target);
        return ((PropertyInfo)member).GetValue(target);
    }

    /// <summary>Prints each public field and property.</summary>
    static void PrintAll(object target)
    {
        Type type = target as Type ?? target.GetType();
        Console.WriteLine("[" + type.Name + "]");
        BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (target is Type ? 0 : BindingFlags.Instance);
        // Fields are printed before properties.
        foreach (MemberInfo member in type.GetFields(flags).Cast<MemberInfo>().Concat(type.GetProperties(flags)))
            Console.WriteLine("  " + member.Name + " = " + Format(GetValue(member, target)));
    }

    /// <summary>
    /// Nulls print as "null", collections other than strings as bracketed lists, and classes of
    /// this assembly that are not Unity objects as their public fields, recursively, as in
    /// {onlineRst=0, timeZone=8} for a GCOnlineRst; anything else uses ToString.
    /// </summary>
    static string Format(object value)
    {
        if (value == null)
            return "null";
        // A byte array prints as "[1, 2, 3]".
        if (value is IEnumerable && !(value is string))
            return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
        Type type = value.GetType();
        if (type.Assembly == typeof(Program).Assembly && type.IsClass && !(value is UnityEngine.Object))
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + "=" + Format(f.GetValue(value)))) + "}";
        return value.ToString();
    }
}
