/*
 * Declares three serializable exception types, each with the usual parameterless, message, and
 * message-plus-inner constructors; the ObscuredString message is converted to a plain string for
 * Exception's constructor.
 */
using System;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class _MyException : Exception
{
    public _MyException() { }
    public _MyException(ObscuredString message) : base(message) { }
    public _MyException(ObscuredString message, Exception inner) : base(message, inner) { }
    /// <summary>
    /// Only _MyException declares the serialization constructor that is used when an exception is
    /// deserialized.
    /// </summary>
    protected _MyException(SerializationInfo info, StreamingContext context) { }
}

[Serializable]
public class InvalidItemNameException : Exception
{
    public InvalidItemNameException() { }
    public InvalidItemNameException(ObscuredString message) : base(message) { }
    public InvalidItemNameException(ObscuredString message, Exception inner) : base(message, inner) { }
}

[Serializable]
public class InvalidPackageNameException : Exception
{
    public InvalidPackageNameException() { }
    public InvalidPackageNameException(ObscuredString message) : base(message) { }
    public InvalidPackageNameException(ObscuredString message, Exception inner) : base(message, inner) { }
}
