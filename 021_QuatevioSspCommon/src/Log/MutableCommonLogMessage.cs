/*
 * Factories for log messages derived from MutableQuatevioLogMessage, whose Properties can still be
 * changed after creation. The simple factories pass text and key/value pairs to the inherited
 * Create. The wider overloads of Starting, CreateDbContextStart and CreateDbContextEnd first call
 * their one-argument sibling and then add properties with AddOrUpdate, returning the result typed
 * as QuatevioLogMessage. Connection strings are passed through MaskConnectionStringSecrets before
 * they are attached.
 */
using System;
using System.Text.RegularExpressions;
using quatevio.Sdk.Log4Net;

namespace Quatevio.Ssp.Common.Log
{
    /// <summary>
    /// Contains log messages that can be used by all projects.
    /// </summary>
    public class MutableCommonLogMessage : MutableQuatevioLogMessage
    {
        /// <summary>
        /// The error id is passed positionally after the text, so it is not one of the key/value
        /// properties.
        /// </summary>
        public static MutableQuatevioLogMessage ConfigMustNotBeNull(string configurationName, string errorId) =>
            Create("", errorId, (CommonLogKeys.ConfigName, configurationName));
        public static MutableQuatevioLogMessage MethodStart(string methodName) =>
            Create("", (CommonLogKeys.MethodName, methodName));
        public static MutableQuatevioLogMessage MethodEnd(string methodName) =>
            Create("", (CommonLogKeys.MethodName, methodName));
        public static MutableQuatevioLogMessage MethodFailed(string methodName) =>
            Create("", (CommonLogKeys.MethodName, methodName));
        public static MutableQuatevioLogMessage MethodError(string methodName) =>
            Create("", (CommonLogKeys.MethodName, methodName));
        public static MutableQuatevioLogMessage AcquireTransactionToken(string token) =>
            Create("", (CommonLogKeys.TransactionToken, token));

        public static MutableQuatevioLogMessage Starting() =>
            Create("Starting");
        /// <summary>
        /// productVersion is converted with ToString, so a null version throws here. gitHash is
        /// handed to AddOrUpdate unchanged, even when it is null.
        /// </summary>
        public static QuatevioLogMessage Starting(string productName, Version productVersion, string gitHash = null)
        {
            var starting = Starting();
            starting.Properties.AddOrUpdate(CommonLogKeys.ProductName, productName);
            starting.Properties.AddOrUpdate(CommonLogKeys.ProductVersion, productVersion.ToString());
            starting.Properties.AddOrUpdate(CommonLogKeys.ProductGitHash, gitHash);
            return starting;
        }

        public static MutableQuatevioLogMessage CreateDbContextStart(string connectionType) =>
            Create("Create Database context", (CommonLogKeys.DatabaseConnectionType, connectionType));
        public static QuatevioLogMessage CreateDbContextStart(string connectionType, string connectionString)
        {
            var context = CreateDbContextStart(connectionType);
            // Masking happens before the string is attached, so the raw connection string is never
            // added to Properties here.
            context.Properties.AddOrUpdate(CommonLogKeys.DatabaseConnectionString, MaskConnectionStringSecrets(connectionString));
            return context;
        }

        public static MutableQuatevioLogMessage CreateDbContextEnd(string connectionType) =>
            Create("Database context successfully created", (CommonLogKeys.DatabaseConnectionType, connectionType));
        public static QuatevioLogMessage CreateDbContextEnd(string connectionType, string connectionString)
        {
            var context = CreateDbContextEnd(connectionType);
            context.Properties.AddOrUpdate(CommonLogKeys.DatabaseConnectionString, MaskConnectionStringSecrets(connectionString));
            return context;
        }

        private static string MaskConnectionStringSecrets(string connectionString)
        {
            // Null or empty input is returned as is, which keeps it away from Regex.Replace,
            // because that method throws on null input.
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }
            // The match is case-insensitive and needs a word boundary before the key.
            // "Server=db;Password = s3cret;User Id=u" becomes "Server=db;Password=*****;User
            // Id=u": the key keeps its casing, the spaces around '=' are dropped, and the value is
            // replaced up to the next ';'.
            return Regex.Replace(connectionString, @"(?i)\b(password|pwd)\s*=\s*[^;]*", "$1=*****");
        }
    }
}
