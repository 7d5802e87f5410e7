// Stand-in for UnityEngine.Debug (Unity engine): logging to standard output; drawing calls do nothing.
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Warnings and errors differ from plain logs only by a text prefix, the context argument is
    /// ignored, and exception stacks lose their reflection and Lifecycle frames.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Write(null, message);

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception) => Write(null, Describe(exception));

        public static void LogException(Exception exception, Object context) => Write(null, Describe(exception));

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        /// <summary>The exception and its stack, without the stand-in's reflection frames.</summary>
        private static string Describe(Exception e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in e.ToString().Split('\n'))
            {
                string l = line.TrimEnd('\r');
                if (!l.StartsWith("   at System.Reflection.", StringComparison.Ordinal) && !l.StartsWith("   at UnityEngine.Lifecycle.", StringComparison.Ordinal))
                {
                    sb.Append(sb.Length > 0 ? "\n" : string.Empty).Append(l);
                }
            }
            return sb.ToString();
        }

        private static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + message);
        }
    }
}
