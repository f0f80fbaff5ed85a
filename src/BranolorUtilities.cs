/*
 * Turns integer status codes from sensor I/O calls into readable messages and exceptions, and
 * turns zero-terminated byte buffers into strings. ThrowIfError treats zero as success and throws
 * SensorIOException for any other code. The exception's message comes from MapError, which looks
 * the code up in the static m_errorMap table.
 */
using System;
using System.Collections.Generic;
using System.Text;

class BranolorUtilities
{
    public class SensorIOException : Exception
    {
        public SensorIOException(string message) : base(message) { }
        /// <summary>
        /// This overload maps the code itself, while ThrowIfError maps first and passes the text to
        /// the string overload, so both give the same message.
        /// </summary>
        public SensorIOException(int err) : base(BranolorUtilities.MapError(err)) { }
    }

    /// <summary>
    /// TryGetValue sets message to null when the code is missing, and the null check below
    /// supplies the fallback. A code mapped to an empty string returns that empty string.
    /// </summary>
    public static string MapError(int err)
    {
        string message;
        m_errorMap.TryGetValue(err, out message);

        return message == null ? "Unknown error" : message;
    }

    public static void ThrowIfError(int result)
    {
        // Any nonzero result throws, positive or negative. A code absent from the table, such as
        // 5, gets the message "Unknown error".
        if (result != 0)
            throw new SensorIOException(BranolorUtilities.MapError(result));
    }

    public static string DecodeAscii(byte[] buffer)
    {
        // The text stops at the first zero byte: for the bytes 'A', 'B', 0, 'C' the length is 2
        // and the result is "AB". With no zero byte, the whole buffer is decoded.
        int length = Array.IndexOf(buffer, (byte)0);

        if (length < 0)
            length = buffer.Length;

        return Encoding.ASCII.GetString(buffer, 0, length);
    }

    /// <summary>
    /// The table is public and mutable, so entries changed at run time alter MapError for every
    /// caller. Keys must be distinct, because a duplicate makes the initializer throw when the
    /// class is first used.
    /// </summary>
    public static Dictionary<int, string> m_errorMap = new Dictionary<int, string>
    {
        {-2147204588, "I/O Error."},
        {-2147204587, "Timeout."},
        {-2147204586, "Sensor model not supported."},
        {-1073807240, "Invalid parameter."},
        {-1074130544, "Invalid session ID."},
        {-1074134947, "Status not available."},
        {-1074134945, "Reset failed."},
        {-1074134944, "Unknown resource."},
        {-1074134943, "Session already initialized"},
        {-1074134954, ""},
        {-1074134953, "Operation pending."},
        {-1074134952, "Null pointer error."},
        {-1074134951, "Unexpected response."},
        {-1074135011, "Session not initialized."},
        {-1, "I/O error."},
        {-2, "Invalid parameter"},
        {-3, "Access violation."},
        {-4, "USB device lost."},
        {-5, "USB device not found."},
        {-6, "USB busy."},
        {-7, "Timeout error"},
        {-8, "Overflow error."},
        {-9, "USB pipe error."},
        {-10, "Interrupted communication."},
        {-11, "No memory available."},
        {-12, "Sensor not supported."},
        {-99, "Unknown error"}
    };
}
