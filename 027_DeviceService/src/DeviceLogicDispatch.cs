/*
 * Routes a named command to a newly created logic object and calls the matching public method by
 * reflection. CodedException carries a string code beside an ordinary message. Invoke maps the
 * logic name to one of five logic classes built with the connection id, then calls the method with
 * the command name and the argument. JSON-wrapped arguments are deserialized on the way in and
 * results are serialized on the way out.
 */
using quateza.DeviceService.HubLogic;
using System;
using Newtonsoft.Json;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

public sealed class CodedException : ApplicationException
{
    string Code;
    public CodedException(string code, string message) :
        base(message)
    {
        // A null code is replaced by a fixed default code.
        SetCode(code ?? StringResolver.Resolve(-135348056));
    }
    public CodedException(string code, string message, Exception inner) :
        base(message, inner)
    {
        SetCode(code ?? StringResolver.Resolve(-135348056));
    }

    public string GetCode()
    {
        return this.Code;
    }

    private void SetCode(string code)
    {
        this.Code = code;
    }
}

internal static class LogicInvoker
{
    public static object Invoke(string connectionId, string hubLogicName, string commandName, object argument, bool noResult)
    {
        // A new instance is built for every call, so nothing stored in a logic object's fields
        // carries over from one command to the next.
        object instance = CreateLogicInstance(connectionId, hubLogicName);

        return InvokeMethod(instance, commandName, argument, noResult);
    }

    private static object CreateLogicInstance(string connectionId, string hubLogicName)
    {
        // Names are compared with ordinal, case-sensitive equality, and an unknown name throws
        // ApplicationException.
        if (hubLogicName.Equals(SignatureLog.DeviceLogicName))
            return new DeviceLogic(connectionId);
        else if (hubLogicName.Equals(SignatureLog.LifecycleLogicName))
            return new LifecycleLogic(connectionId);
        else if (hubLogicName.Equals(SignatureLog.LocalResourcesLogicName))
            return new LocalResourcesLogic(connectionId);
        else if (hubLogicName.Equals(SignatureLog.SmartCardLogicName))
            return new SmartCardLogic(connectionId);
        else if (hubLogicName.Equals(SignatureLog.PdfLogicName))
            return new PdfLogic(connectionId);

        throw new ApplicationException(StringResolver.Resolve(-135343873) + hubLogicName + StringResolver.Resolve(-135337146));
    }

    private static object InvokeMethod(object instance, string commandName, object argument, bool noResult)
    {
        // GetMethod by name alone finds only public methods and throws AmbiguousMatchException if
        // the name is overloaded.
        System.Reflection.MethodInfo method = instance.GetType().GetMethod(commandName);

        if (method == null)
            throw new ApplicationException(StringResolver.Resolve(-135343934) + commandName + StringResolver.Resolve(-135337146));

        // argument may be of type Utf8StringDataType,
        // the actual argument must then be parsed from it.
        Utf8StringDataType dtArg = argument as Utf8StringDataType;
        if (dtArg != null)
        {
            System.Reflection.ParameterInfo[] parameters = method.GetParameters();
            // Target methods take the command name first and the payload second, and the second
            // parameter's type drives the JSON deserialization.
            Type argType = parameters[1].ParameterType;
            argument = JsonConvert.DeserializeObject((String)dtArg.GetValue(), argType);
        }

        // Exceptions thrown inside the target method arrive wrapped in TargetInvocationException.
        object result = method.Invoke(instance, new object[] { commandName, argument });

        // With noResult set, the method still runs in full and only its return value is discarded.
        if (noResult)
            return null;

        if (result == null)
            throw new ApplicationException(StringResolver.Resolve(-135343955) + commandName + StringResolver.Resolve(-135343940));

        // Results are serialized only when the argument arrived as JSON text, so callers get back
        // the same kind of value they sent.
        if (dtArg != null)
        {
            // argument was a serialized object,
            // the result must also be serialized
            return new Utf8StringDataType(JsonConvert.SerializeObject(result));
        }

        return result;
    }
}
