/*
 * Runs the service's side of a remote channel. Incoming method messages go either to a connect
 * handshake or to LogicInvoker, and replies, errors and events are queued as outgoing messages
 * tagged -2, -3 and -4. A static constructor reads a registry value once to set the isEnabled flag
 * shared by all instances. After a session ends, that flag decides whether the application
 * restarts or the process is killed. Errors that cancel the channel lead to a restart after a
 * one-second pause.
 */
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Caching;
using System.Threading;
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.HubLogic;
using quateza.Sdk.Biometric.Signature;
using quateza.Sdk.Localization;
using quateza.Sdk.RemoteChannel;
using quateza.Sdk.Signing;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;


internal sealed class SessionChannelClient : RemoteChannelClientSide
{
	static SessionChannelClient()
	{
		SessionChannelClient.log = LogManager.GetLogger(StringResolver.Resolve(-135345570));
		try
		{
			// The third argument is the default returned when the value name is absent; a missing
			// key makes GetValue return null instead.
			string text = (string)Registry.GetValue(StringResolver.Resolve(-135345611), StringResolver.Resolve(-135345199), StringResolver.Resolve(-135345228));
			SessionChannelClient.log.InfoFormat(StringResolver.Resolve(-135345272), text);
			// Enabled unless the value equals the resolved string; a null text makes Equals throw,
			// and the catch then leaves the flag true.
			SessionChannelClient.isEnabled = !text.Equals(StringResolver.Resolve(-135345304));
		}
		catch
		{
			SessionChannelClient.isEnabled = true;
		}
		SessionChannelClient.log.InfoFormat(StringResolver.Resolve(-135345281), SessionChannelClient.IsEnabled());
	}

	public SessionChannelClient() : base("DeviceService", 16384)
	{
	}

	public static bool IsEnabled()
	{
		return SessionChannelClient.isEnabled;
	}

	protected override void RunAfterCancelFromError()
	{
		Thread.Sleep(1000);
		Program.RestartApplication(StringResolver.Resolve(-135345369));
	}

	protected override void RunAfterEndSession()
	{
		// The session is closed first in both cases; when the flag is false the app restarts,
		// otherwise the process is killed outright.
		Program.CloseSession();
		if (!SessionChannelClient.IsEnabled())
		{
			Program.RestartApplication(StringResolver.Resolve(-135345360));
			return;
		}
		SessionChannelClient.log.Info("UseMultiProcess == false : Kill Process");
		Process.GetCurrentProcess().Kill();
	}

	protected override void RunAfterNamedPipeConnectionEstablished()
	{
		SessionChannelClient.log.Info("RemoteChannelConnection method called. (async)");
	}

	protected override void RunAfterPacketProcessingError(Exception exception)
	{
		SessionChannelClient.log.Error("AfterPacketProcessing error. (async)", exception);
	}

	protected override bool UseAck()
	{
		return true;
	}

	protected override void ProcessIncommingMethod(Message aMessage, int connectionId)
	{
		// Content[0] is always the method name; how many further items are read depends on which
		// method it is.
		string methodName = (string)aMessage.Content[0].GetValue();
		SessionChannelClient.log.InfoFormat("Processing Method '{0}'.", methodName);
		try
		{
			if (methodName.Equals(SDKIntegration.ConnectRemoteMethod))
			{
				DeviceLogic deviceLogic = new DeviceLogic("process end");
				// Any existing session is cleaned up before a new connection is accepted, with
				// CheckConnectionId false.
				deviceLogic.CleanupSession_v1(StringResolver.Resolve(-135346060), new CleanupSessionParameter_v1
				{
					Reason = "process end",
					CheckConnectionId = false
				});
				// Items 1 to 5 are read by fixed position; a missing item or wrong type throws and
				// is answered by the catch below.
				int protocolVersion = (int)aMessage.Content[1].GetValue();
				string siteId = (string)aMessage.Content[2].GetValue();
				string appVersion = (string)aMessage.Content[3].GetValue();
				string deviceName = (string)aMessage.Content[4].GetValue();
				string deviceType = (string)aMessage.Content[5].GetValue();
				// The OS item is optional: with six items or fewer it is logged as Unknown.
				string operatingSystem = (aMessage.Content.Count >= 7) ? ((string)aMessage.Content[6].GetValue()) : 
					"Unknown";
				SessionChannelClient.log.Info(string.Format("Connect Remote Method was called. SiteId: {0}, OS: {1}, AppVersion: {2}, ProtocolVersion: {3}, DeviceName: {4}, DeviceType: {5}.", new object[]
				{
					siteId,
					operatingSystem,
					appVersion,
					protocolVersion,
					deviceName,
					deviceType
				}));
				// The handshake reply is the integer 22 followed by five strings taken from
				// AppSettings.
				base.AddMessageToOutPacketList(new RemoteChannelClientSide.OutgoingMessage(connectionId, new DataType[]
				{
					new SignedInt32DataType(22),
					new Utf8StringDataType(AppSettings.AssemblyVersion),
					new Utf8StringDataType(AppSettings.SdkVersion),
					new Utf8StringDataType(AppSettings.MachineName),
					new Utf8StringDataType(AppSettings.OsDescription),
					new Utf8StringDataType(AppSettings.AssemblyDescription)
				}, -2));
			}
			else
			{
				// Other names are split at the first underscore, so "Hub_Run_v1" gives hub "Hub"
				// and method "Run_v1"; with no underscore, Substring(0, -1) throws.
				int separatorIndex = methodName.IndexOf("_", StringComparison.InvariantCultureIgnoreCase);
				string hubLogicName = methodName.Substring(0, separatorIndex);
				methodName = methodName.Substring(separatorIndex + 1);
				string dataTypeName = (string)aMessage.Content[1].GetValue();
				DataType parameter = aMessage.Content[2];
				// A result of any other type fails the cast and is reported through the catch.
				Utf8StringDataType utf8StringDataType = (Utf8StringDataType)LogicInvoker.Invoke
					(dataTypeName, hubLogicName, methodName, parameter, false);
				base.AddMessageToOutPacketList(new RemoteChannelClientSide.OutgoingMessage(connectionId, new DataType[]
				{
					utf8StringDataType
				}, -2));
			}
		}
		catch (Exception ex)
		{
			// methodName may already lack its hub prefix here, so the log and the error reply show
			// the shortened name.
			SessionChannelClient.log.Error("Exception while executing method '" + methodName + "'.", ex);
			// The reply embeds the exception's ToString output, which includes its stack trace.
			base.AddMessageToOutPacketList(new RemoteChannelClientSide.OutgoingMessage(connectionId, new DataType[]
			{
				new Utf8StringDataType(string.Concat(new object[]
				{
					"Exception while executing method '",
					methodName,
					"'. Check logs for more information.",
					Environment.NewLine,
					ex
				}))
			}, -3));
		}
		finally
		{
			SessionChannelClient.log.InfoFormat("Processing Method '{0}' is done.", methodName);
		}
	}

	public void PublishEvent(string eventName, BaseEventParameter_v1 parameter)
	{
		SessionChannelClient.log.InfoFormat("SendEvent: {0} - {1}", eventName, parameter.EventName);
		// Unlike replies, events carry no connection id; a null parameter throws at the log call
		// above, before anything is queued.
		base.AddMessageToOutPacketList(new RemoteChannelClientSide.OutgoingMessage(new DataType[]
		{
			new Utf8StringDataType(eventName),
			new Utf8StringDataType(JsonConvert.SerializeObject(parameter))
		}, -4));
	}

	private static readonly ILog log;

	private static readonly bool isEnabled;
}
