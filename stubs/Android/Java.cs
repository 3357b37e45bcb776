// Plain stand-in of the Java side of Xamarin.Android (Java.Lang, Java.Interop, Java.Security,
// Android.Runtime) for the device stand-in: plain .NET objects, no JNI.
using System;
using System.Security.Cryptography;

namespace Java.Lang
{
    /// <summary>
    /// Java objects are plain .NET objects here: ints and strings convert implicitly to Integer and
    /// String wrappers, the explicit int cast reads an Integer back, and JNI handles are ignored.
    /// </summary>
    public class Object
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public static implicit operator Object(int value)
        {
            return new Integer(value);
        }

        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        public static explicit operator int(Object value)
        {
            var integer = value as Integer;
            if (integer == null)
            {
                throw new InvalidCastException("Unable to convert instance of type '" + (value == null ? "null" : value.GetType().Name) + "' to type 'int'.");
            }
            return integer.IntValue();
        }
    }

    public interface ICharSequence
    {
        int Length();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public int Length()
        {
            return value.Length;
        }

        public override string ToString()
        {
            return value;
        }
    }

    /// <summary>A boxed int as Java keeps it; Convert.ToInt32 reads it through IConvertible.</summary>
    public sealed class Integer : Object, IConvertible
    {
        private readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public int IntValue()
        {
            return value;
        }

        public override string ToString()
        {
            return value.ToString();
        }

        TypeCode IConvertible.GetTypeCode() { return TypeCode.Int32; }
        bool IConvertible.ToBoolean(IFormatProvider p) { return value != 0; }
        byte IConvertible.ToByte(IFormatProvider p) { return (byte)value; }
        char IConvertible.ToChar(IFormatProvider p) { return (char)value; }
        DateTime IConvertible.ToDateTime(IFormatProvider p) { throw new InvalidCastException(); }
        decimal IConvertible.ToDecimal(IFormatProvider p) { return value; }
        double IConvertible.ToDouble(IFormatProvider p) { return value; }
        short IConvertible.ToInt16(IFormatProvider p) { return (short)value; }
        int IConvertible.ToInt32(IFormatProvider p) { return value; }
        long IConvertible.ToInt64(IFormatProvider p) { return value; }
        sbyte IConvertible.ToSByte(IFormatProvider p) { return (sbyte)value; }
        float IConvertible.ToSingle(IFormatProvider p) { return value; }
        string IConvertible.ToString(IFormatProvider p) { return value.ToString(p); }
        object IConvertible.ToType(Type t, IFormatProvider p) { return Convert.ChangeType(value, t, p); }
        ushort IConvertible.ToUInt16(IFormatProvider p) { return (ushort)value; }
        uint IConvertible.ToUInt32(IFormatProvider p) { return (uint)value; }
        ulong IConvertible.ToUInt64(IFormatProvider p) { return (ulong)value; }
    }

    public sealed class Class : Object
    {
        public static Class FromType(Type type)
        {
            return new Class();
        }
    }

    public class IllegalArgumentException : System.Exception
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }
}

namespace Java.Interop
{
    /// <summary>Names a method that JavaScript can call through an added interface.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace Java.Security
{
    public sealed class MessageDigest : Java.Lang.Object
    {
        private byte[] data = new byte[0];

        /// <summary>
        /// The algorithm name is ignored and Digest always hashes with SHA-1, unlike Java, which
        /// picks the named algorithm or throws NoSuchAlgorithmException.
        /// </summary>
        public static MessageDigest GetInstance(string algorithm)
        {
            return new MessageDigest();
        }

        public void Update(byte[] input)
        {
            // Each call replaces the earlier input, where Java's Update appends to it, so only the
            // last array reaches Digest.
            data = input;
        }

        public byte[] Digest()
        {
            return SHA1.HashData(data);
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        /// <summary>Without JNI a cast is a plain .NET cast.</summary>
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class
        {
            return (TResult)(object)instance;
        }
    }
}
