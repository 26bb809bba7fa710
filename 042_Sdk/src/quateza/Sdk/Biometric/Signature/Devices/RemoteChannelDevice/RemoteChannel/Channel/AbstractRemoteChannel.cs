/*
 * Serves as the server-side end of the remote signature channel over a transport channel supplied
 * by subclasses. PerformHandshake reads the client's protocol version and version strings. From
 * protocol 4 it also negotiates raw-data, compression and chunk settings. The public operations
 * take LockObject, require an open channel and check the protocol version before sending their
 * command. RaiseException turns an error reply into an exception object, recognising one known
 * inconsistency message.
 */
using System;
using System.Drawing;
using System.Linq;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Exceptions;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.RemoteChannel;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel
{
    public class AbstractRemoteChannel : RemoteChannelServerSide
    {
        /// <summary>
        /// 60 * 1000 = 60000, passed as the timeout by both CallMethod overloads below. It is
        /// static and writable, so changing it affects every channel instance.
        /// </summary>
        public static int DefaultResponseTimeout = 60 * 1000;

        /// <summary>
        /// Name of the virtual channel that the Citrix and VMware channels open.
        /// </summary>
        public const string VirtualChannelName = "RemoteChannelDevice";

        protected AbstractRemoteChannel(quateza.Sdk.RemoteChannel.Implementation.AbstractChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Assigned only in PerformHandshake and stays 0 until then, so before a handshake
        /// CheckProtocolVersion rejects any required version of 1 or more.
        /// </summary>
        public int ProtocolVersion
        {
            get;
            private set;
        }

        public string ClientSdkVersion
        {
            get;
            private set;
        }

        public string ClientComponentsVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// This property and the two after it are set only when the handshake reports protocol 4 or
        /// higher. Otherwise they keep false, false and 0.
        /// </summary>
        public bool ReturnsRawData
        {
            get;
            private set;
        }

        public bool UseZLlibCompressedByteArrays
        {
            get;
            private set;
        }

        public int ChunkMultiplier
        {
            get;
            private set;
        }

        /// <summary>
        /// Equal versions pass. For example, a client at protocol 5 satisfies a need of 5 but
        /// throws for a need of 7.
        /// </summary>
        public void CheckProtocolVersion(int neededProtocolVersion)
        {
            if (this.ProtocolVersion < neededProtocolVersion)
            {
                throw new RemoteChannelProtocolException(
                    String.Format("This method was added in version {0}, protocol of server is version {1}", neededProtocolVersion, this.ProtocolVersion)
                    );
            }
        }

        #region IRemoteChannel Member

        /// <summary>
        /// Equivalent to ConnectToDevice(false), which skips the protocol 7 requirement.
        /// </summary>
        public void ConnectToDevice()
        {
            this.ConnectToDevice(false);
        }

        /// <summary>
        /// Sends the local SigningModule license state and throws when the client answers false.
        /// From protocol 7 the preserve flag is sent with it. At protocol 1 QueryWithFlag is used.
        /// At versions 2 through 6 ExchangeBool is used, and the preserve flag is not sent at all.
        /// </summary>
        public void ConnectToDevice(bool preserveExistingSignatures)
        {
            lock (this.LockObject)
            {
                if (!this.IsOpen())
                {
                    throw new RemoteChannelProtocolException("Channel is not open");
                }

                if (preserveExistingSignatures)
                {
                    // Asking to preserve signatures on a client below 7 fails here, because the
                    // older exchanges cannot carry the flag.
                    CheckProtocolVersion(7);
                }

                if (this.ProtocolVersion >= 7)
                {
                    if (!RemoteChannelPairCommands.ExchangeTwoBools(this, SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.SigningModule), preserveExistingSignatures))
                    {
                        throw new RemoteChannelProtocolException("License has no signing module");
                    }
                }
                else if (this.ProtocolVersion == 1)
                {
                    if (!RemoteChannelCommands.QueryWithFlag(this, SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.SigningModule)))
                    {
                        throw new RemoteChannelProtocolException("License has no signing module");
                    }
                }
                else if (!RemoteChannelCommands3.ExchangeBool(this, SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.SigningModule)))
                {
                    throw new RemoteChannelProtocolException("License has no signing module");
                }
            }
        }

        #endregion

        #region this is the actual RemoteChannel

        public Rectangle[] GetScreenRectangles()
        {
            lock (this.LockObject)
            {
                if (!this.IsOpen())
                {
                    throw new RemoteChannelProtocolException("Channel is not open");
                }

                // Screen rectangles need protocol 8, the highest requirement among the operations
                // here.
                CheckProtocolVersion(8);

                return ClickableAreaMessages.ParseRectanglesFromXml(this);
            }
        }

        public void SetClientConfiguration(string clientConfigurationXml)
        {
            lock (this.LockObject)
            {
                if (!this.IsOpen())
                {
                    throw new RemoteChannelProtocolException("Channel is not open");
                }

                // Client configuration and the encryption certificate below both need protocol 5.
                CheckProtocolVersion(5);

                RemoteChannelCommands2.SendStringCommand(this, clientConfigurationXml);
            }
        }

        public void SetClientEncryptionCertificate()
        {
            lock (this.LockObject)
            {
                if (!this.IsOpen())
                {
                    throw new RemoteChannelProtocolException("Channel is not open");
                }

                CheckProtocolVersion(5);

                RemoteChannelCommands2.SendEncryptionCertificate(this);
            }
        }

        /// <summary>
        /// Unlike the other operations, this one only checks that the channel is open and makes no
        /// protocol version check.
        /// </summary>
        public string[] CreateChallenge()
        {
            lock (this.LockObject)
            {
                if (!this.IsOpen())
                {
                    throw new RemoteChannelProtocolException("Channel is not open");
                }

                return RemoteChannelCommands.GetLicenseChallenge(this);
            }
        }

        #region Advanced methods

        public object CallMethod(String methodName, DataType[] parameters, Type resultValueType)
        {
            // The single type is wrapped in a one-element array, and only element 0 of the results
            // is returned.
            return this.CallMethod(methodName, parameters, new Type[] { resultValueType }, DefaultResponseTimeout)[0];
        }

        public object[] CallMethod(String methodName, DataType[] parameters, params Type[] resultValueTypes)
        {
            return this.CallMethod(methodName, parameters, resultValueTypes, DefaultResponseTimeout);
        }

        #endregion

        #endregion

        /// <summary>
        /// Handshake runs before the version exchange. res[0] is cast to int and res[1] and res[2]
        /// to string, so a reply of other types throws InvalidCastException.
        /// </summary>
        protected override bool PerformHandshake()
        {
            RemoteChannelCommands.Handshake(this);

            object[] res = RemoteChannelCommands.ExchangeVersionInfo(this);

            this.ProtocolVersion = (int)res[0];

            // A version of 0 or below is rejected, so after a successful handshake ProtocolVersion
            // is at least 1.
            if (this.ProtocolVersion <= 0)
            {
                throw new RemoteChannelProtocolException(string.Format("Invalid ProtocolVersion: '{0}'", this.ProtocolVersion));
            }

            this.ClientSdkVersion = (string)res[1];
            this.ClientComponentsVersion = (string)res[2];

            // These three reads run in this order only from protocol 4. res is reused for the bool
            // and int pair.
            if (this.ProtocolVersion >= 4)
            {
                RemoteChannelCommands2.ProposeProtocolEnhancements(this);

                this.ReturnsRawData = RemoteChannelCommands2.IsReady(this);

                res = RemoteChannelCommands2.ReadBoolAndInt(this);

                this.UseZLlibCompressedByteArrays = (bool)res[0];
                this.ChunkMultiplier = (int)res[1];
            }

            // For example, a client at protocol 9 completes the handshake with false, and a client
            // at 10 completes it with true.
            return this.ProtocolVersion >= 10;
        }

        /// <summary>
        /// The exception is returned, not thrown. The reply must hold exactly one
        /// Utf8StringDataType element; otherwise a RemoteChannelProtocolException describing the
        /// shape is returned instead.
        /// </summary>
        protected override Exception RaiseException(int messageId, string methodName, global::quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message sentMessge, global::quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Message exceptionMessage)
        {
            if (exceptionMessage.Content.Count != 1)
            {
                return new RemoteChannelProtocolException(string.Format("Exception message should have exactly 1 element, but has {0}", exceptionMessage.Content.Count));
            }

            if (!(exceptionMessage.Content[0] is Utf8StringDataType))
            {
                return new RemoteChannelProtocolException("Expected that exception message is of type Utf8String, but is " + exceptionMessage.Content[0].GetType().Name);
            }

            string message = (string)exceptionMessage.Content[0].GetValue();

            // A case-insensitive match against SignatureDataIsInconsistentException.MESSAGE yields
            // that specific type. Any other text is wrapped with the method name, message id and
            // sent message.
            if (message.Equals(SignatureDataIsInconsistentException.MESSAGE, StringComparison.InvariantCultureIgnoreCase))
            {
                return new SignatureDataIsInconsistentException(null, message);
            }
            else
            {
                return new RemoteChannelProtocolRemoteMethodException(methodName, messageId, sentMessge, message);
            }
        }
    }
}
