// Stand-in for Unity's UnityScript runtime (UnityScript.Lang.Array, UnityBuiltins) and the Boo runtime it
// rests on (Boo.Lang.Builtins.shell, Boo.Lang.Runtime.RuntimeServices), with the members the scripts call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable array.</summary>
    public class Array
    {
        readonly List<object> items = new List<object>();
        public void Push(object value) => items.Add(value);
        public int length => items.Count;
        public object this[int index] { get => items[index]; set => items[index] = value; }
    }

    public static class UnityBuiltins
    {
        /// <summary>JavaScript's parseInt: the leading integer of the text (0 when there is none).</summary>
        public static int parseInt(string value)
        {
            value = (value ?? string.Empty).Trim();
            int end = 0;
            if (end < value.Length && (value[end] == '-' || value[end] == '+')) end++;
            while (end < value.Length && char.IsDigit(value[end])) end++;
            return int.TryParse(value.Substring(0, end), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int n) ? n : 0;
        }
        public static int parseInt(float value) => (int)value;
        public static float parseFloat(string value) =>
            float.TryParse((value ?? string.Empty).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
    }
}

namespace Boo.Lang
{
    public static class Builtins
    {
        /// <summary>Runs a program with its arguments and returns what it printed (empty when it can't be run).</summary>
        public static string shell(string filename, string arguments)
        {
            UnityStandIn.Runtime.Log("[shell] " + filename + " " + arguments);
            try
            {
                using var p = Process.Start(new ProcessStartInfo(filename, arguments) { RedirectStandardOutput = true, UseShellExecute = false });
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
            catch (Exception) { return string.Empty; }
        }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string Stringify(object o) => o switch
        {
            null => string.Empty,
            float f => f.ToString(CultureInfo.InvariantCulture),
            double d => d.ToString(CultureInfo.InvariantCulture),
            _ => o.ToString(),
        };
        public static object Coerce(object value, Type toType) => toType == typeof(string) ? Stringify(value) : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
        public static string op_Addition(object lhs, object rhs) => Stringify(lhs) + Stringify(rhs);
    }
}
