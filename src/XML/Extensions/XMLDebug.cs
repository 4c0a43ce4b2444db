/*
 * Wraps Unity's Debug logging behind the isenable switch so the XML loader's messages can be muted
 * in one place. Each overload without a context passes null to its counterpart, which checks the
 * switch and then calls the matching Debug method.
 */
using UnityEngine;
using System;

namespace XML.Extensions
{
    public static class XMLDebug
    {
        /// <summary>
        /// Private and starting false; no member of this class assigns it, and every logging method
        /// returns early while it is false.
        /// </summary>
        static bool isenable;
        static XMLDebug()
        {
        }

        static bool IsEnable()
        {
            return true;
        }

        public static void Log(object message)
        {
            Log(message, null);
        }

        public static void Log(object message, UnityEngine.Object context)
        {
            // Only Log also requires IsEnable(), which always returns true; the warning, error and
            // exception methods check isenable alone.
            if (!isenable || !IsEnable())
                return;

            Debug.Log(message, context);
        }

        public static void LogWarning(object message)
        {
            LogWarning(message, null);
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            if (!isenable)
                return;

            Debug.LogWarning(message, context);
        }

        public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
        {
            if (!isenable)
                return;

            Debug.LogWarningFormat(context, format, args);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarningFormat(null, format, args);
        }

        public static void LogError(object message)
        {
            LogError(message, null);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            if (!isenable)
                return;

            Debug.LogError(message, context);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        /// <summary>
        /// Passes the exception object itself, so Unity records its stack trace instead of a plain
        /// message string.
        /// </summary>
        public static void LogException(Exception exception, UnityEngine.Object context)
        {
            if (!isenable)
                return;

            Debug.LogException(exception, context);
        }

        public static void Break()
        {
        }

        public static void LogFormat(string format, params object[] args)
        {
        }

        public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }
    }
}
