/*
 * Serves a signing client over a named pipe on a background worker thread. When no pipe exists, a
 * ProcessLoop call sets up the pipe server and waits for a client. Once connected, each call reads
 * one message and collects packets until a complete sequence arrives, then decodes it into a
 * command with arguments. ProcessCommand calls into the host to start or cancel signing, capture a
 * signature or fetch signer info, and the reply is split into packets and written back. After
 * keep-alive, a read timeout or any processing error, the pipe is closed and the host is told the
 * session ended, so the next call builds a new pipe.
 */
using System;
using System.Collections.Generic;
using log4net;
using quateza.Sdk.Utilities;
using quateza.client.Classes.Sop.ServiceTypes;
using quateza.Sdk.RemoteChannel.Utilities.SignificantTransportProtocol.Channel;
using quateza.client.Classes.Sop.Client;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

internal sealed class SignatureSessionHandler
{
  /// <summary>
  /// Holds what the host captured; ProcessCommand sends Title, SignatureData and RealSize only when
  /// Title is non-null.
  /// </summary>
  public sealed class SignatureCaptureResult
  {
    public string Title;

    public quateza.Sdk.Biometric.Signature.Types.Signature.SignatureRealSize RealSize;

    public byte[] SignatureData;

    public bool IsSigned;

    public SignatureCaptureResult()
    {
    }
  }

  public interface ISignatureSessionHost
  {
    void StartSigning(int sessionId, quateza.client.Classes.Sop.ServiceTypes.SignTaskDescription description);

    void OnSessionClosed();

    void CancelSigning();

    SignatureSessionHandler.SignatureCaptureResult CaptureSignature();

    SignTaskHandler.TaskStatusInfo GetSignerInfo();
  }

  /// <summary>
  /// Message type of every reply that ProcessCommand completes without an exception; failed
  /// commands use ErrorMessageType with the exception text instead.
  /// </summary>
  private const short FinishedMessageType = -2;

  private const short ErrorMessageType = -3;

  private readonly ILog log = LogManager.GetLogger("SIGNificant.Offline.Client.Starter");

  private readonly SignatureSessionHandler.ISignatureSessionHost host;

  private readonly WorkerThread workerThread;

  private PipeConnection pipe;

  /// <summary>
  /// Kept across loop calls because a message can arrive over several reads and is handled only
  /// once its sequence is complete.
  /// </summary>
  private readonly ChannelPacketList receivedPackets;

  public SignatureSessionHandler(SignatureSessionHandler.ISignatureSessionHost sessionHost)
  {
    host = sessionHost;
    receivedPackets = new ChannelPacketList(16384);
    workerThread = new WorkerThread();

    workerThread.AfterCancelFromError += OnWorkerThreadError;
    workerThread.LoopMethod += ProcessLoop;
  }

  public void Start()
  {
    workerThread.Start(System.Threading.ThreadPriority.Normal, true, "SIGNificantOfflineclient.Agent");
  }

  private void OnWorkerThreadError(Exception error)
  {
    log.Error("SIGNificant Offline Client agent crashed.", error);
  }

  private void ProcessLoop(out bool cancel)
  {
    cancel = false;

    // With no pipe, this call only sets up the server and blocks in WaitForClient until a client
    // connects; reading starts on the next call.
    if (pipe == null)
    {
      try
      {
        log.Debug("Create the communication channel.");
        pipe = PipeConnection.CreatePipeServer(UserFolder.GetUserFolderName(), 16384);

        pipe.WaitForClient();
        log.Debug("Communication channel has been established. Waiting now for input");
      }
      catch (Exception ex)
      {
        log.Error("Could not create communication channel. Error:", ex);

        // A partly created pipe is closed and cleared so the next call starts over.
        if (pipe != null)
        {
          try
          {
            pipe.Close();
          }
          catch (Exception closeEx)
          {
            log.Error("Error while trying to close communication channel:", closeEx);
          }
          finally
          {
            pipe = null;
          }
        }

        // wait 500 ms for retry
        System.Threading.Thread.Sleep(500);
        return;
      }
    }

    try
    {
      // wait for timeout milliseconds for incoming data
      int timeout = 5000;
      byte[] data = pipe.ReadMessage(timeout);

      // A missing or empty read after 5000 ms becomes a TimeoutException, which the catch below
      // handles by closing the channel, so a silent client is disconnected.
      if (data == null || data.Length == 0)
      {
        throw new TimeoutException(String.Format("Timeout while waiting for incoming data for {0} ms.", timeout));
      }

      ChannelPacket packet = new ChannelPacket(data, data.Length);
      receivedPackets.Add(packet);
      // Returns null until all packets of some message are present; the complete sequence is
      // removed so it is not handled twice. The message type is taken from its first packet.
      ChannelPacketList sequence = receivedPackets.FindFirstCompleteSequence();

      if (sequence != null)
      {
        receivedPackets.Remove(sequence);
        short messageType = sequence[0].Type;

        Message request = new Message(sequence.GetData(), 0, messageType);


        if (request.Content.Count < 1)
        {
          throw new ApplicationException("Could not decode received message.");
        }

        // The first content item must be the command name as a UTF-8 string; the remaining items
        // are that command's arguments.
        if (!(request.Content[0] is Utf8StringDataType))
        {
          throw new ApplicationException("content not of expected type");
        }

        String command = (string)request.Content[0].GetValue();
        log.Debug("Received request: " + command);

        bool closeChannel = false;
        Message response = ProcessCommand(command, request.Content, out closeChannel);

        // send response
        ChannelPacketList responsePackets = new ChannelPacketList(16384);
        // A large reply may span several packets, each written with a 2000 ms timeout; a write
        // failure falls into the catch and closes the channel.
        responsePackets.AddMessage(response, ChannelPacketList.GetNextMsgIdServerSide());

        foreach (ChannelPacket responsePacket in responsePackets)
        {
          byte[] bytes = responsePacket.ToByte();
          pipe.WriteMessage(bytes, 2000);
        }

        if (closeChannel)
        {
          log.Debug("Closing communication channel because it shall not be used anymore.");
          CloseChannel();
        }
      }
    }
    catch (System.Exception ex)
    {
      // Failures here, including malformed messages, end the session without a reply, unlike
      // command failures, which are answered.
      log.Error("Error while processing incoming data: ", ex);
      // close communication channel
      CloseChannel();
    }
  }

  /// <summary>
  /// Builds the reply for one command. Unknown commands, missing arguments and arguments of the
  /// wrong type all throw, and the catch turns them into an error reply, so the channel stays open.
  /// closeChannel is set only for keep-alive.
  /// </summary>
  private Message ProcessCommand(String command, System.Collections.Generic.List<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType> content, out bool closeChannel)
  {
    closeChannel = false;

    try
    {
      System.Collections.Generic.List<DataType> result = new System.Collections.Generic.List<DataType>();

      switch (command)
      {
        case OperationId.SIGNOFFLINE_KEEP_ALIVE:
          {
            // Keep-alive gets an empty success reply, after which the caller closes the channel.
            closeChannel = true;
          }
          break;

        case OperationId.INITIALIZE:
          {
            // Arguments 1 to 9 must come in this order and with exactly these types: session id,
            // binding XML, certificate bytes, licence flag, the signing area's X, Y, width and
            // height, then the background image.
            int sessionId = (int)content[1].GetValue();
            SignTaskDescription description = new SignTaskDescription
            {
              BindingXml = (String)content[2].GetValue(),
              BiometricEncryptionCertificate = (byte[])content[3].GetValue(),
              IsLicensed = (bool)content[4].GetValue(),
              SigningAreaInPixelsFromUpperLeft = new SimpleRectangle
              {
                X = (int)content[5].GetValue(),
                Y = (int)content[6].GetValue(),
                Width = (int)content[7].GetValue(),
                Height = (int)content[8].GetValue()
              },
              SigningBackgroundImage = (byte[])content[9].GetValue(),
              Texts = new TextWithCaption[0]
            };

            host.StartSigning(sessionId, description);

            log.Info("SIGN Offline Client started successfully.");
            log.DebugFormat("Background signing area is {0},{1},{2},{3}", description.SigningAreaInPixelsFromUpperLeft.X, description.SigningAreaInPixelsFromUpperLeft.Y, description.SigningAreaInPixelsFromUpperLeft.Width, description.SigningAreaInPixelsFromUpperLeft.Height);

            log.DebugFormat("Received background: {0}", System.Convert.ToBase64String(description.SigningBackgroundImage));

            log.DebugFormat("Received certificate: {0}", System.Convert.ToBase64String(description.BiometricEncryptionCertificate));
            break;
          }
        case OperationId.RELEASE:
          {
            host.CancelSigning();
            log.Info("SIGN Offline Client closed.");
          }
          break;
        case OperationId.CONSENT_DIALOG:
          {
            SignatureCaptureResult captureResult = host.CaptureSignature();

            // Reply layout: the signed flag first; then, when a title exists, the title, the
            // signature bytes and six doubles: device width and height, physical width and height,
            // and physical X and Y.
            result.Add(new BoolDataType(captureResult.IsSigned));
            if (captureResult.Title != null)
            {
              result.Add(new Utf8StringDataType(captureResult.Title));
              result.Add(new ByteArrayDataType(captureResult.SignatureData));
              result.Add(new SignedFloat64DataType(captureResult.RealSize.DevicePhysicalSize.Width));
              result.Add(new SignedFloat64DataType(captureResult.RealSize.DevicePhysicalSize.Height));
              result.Add(new SignedFloat64DataType(captureResult.RealSize.PhysicalSize.Width));
              result.Add(new SignedFloat64DataType(captureResult.RealSize.PhysicalSize.Height));
              result.Add(new SignedFloat64DataType(captureResult.RealSize.PhysicalPosition.X));
              result.Add(new SignedFloat64DataType(captureResult.RealSize.PhysicalPosition.Y));
            }
          }
          break;
        case OperationId.MSPOS_DIALOG:
          {
            SignTaskHandler.TaskStatusInfo statusInfo = host.GetSignerInfo();

            // Reply layout: success flag, then the value and message strings.
            result.Add(new BoolDataType(statusInfo.GetSuccess()));

            result.Add(new Utf8StringDataType(statusInfo.GetValue()));
            result.Add(new Utf8StringDataType(statusInfo.GetMessage()));
          }
          break;
        default:
          {
            throw new NotSupportedException("The command '" + command + "' is not supported.");
          }
      }

      // respond that everything went well
      return new Message(result, FinishedMessageType);
    }
    catch (System.Exception ex)
    {
      log.Error("Error while processing command '" + command + "'.", ex);
      // respond that something went wrong
      return new Message(new DataType[] { new Utf8StringDataType(ex.ToString()) }, ErrorMessageType);
    }
  }

  /// <summary>
  /// Afterwards the pipe is always null and host.OnSessionClosed has run, even when Close throws;
  /// the next ProcessLoop call creates a new pipe server.
  /// </summary>
  private void CloseChannel()
  {
    try
    {
      pipe.Close();
    }
    catch (Exception closeEx)
    {
      log.Error("Error while trying to close communication channel:", closeEx);
    }
    finally
    {
      pipe = null;

      // in case the client connected in this call is the current active client, close the session
      host.OnSessionClosed();
    }
  }
}
