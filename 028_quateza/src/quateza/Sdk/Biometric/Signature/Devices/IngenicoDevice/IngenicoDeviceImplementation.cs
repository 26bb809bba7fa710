/*
 * Drives a serial-port signature pad. It opens a port from SerialConnectionSettings, reads the
 * device configuration into DeviceInformation, and sends framed byte commands to clear, reset and
 * upload PNG images. GetSignaturePacketsFromDevice reads one text line per call and turns lines of
 * recognized lengths into SignaturePackets, and FinalizeAndCheckSignature then checks their
 * timestamps. Each command goes through WriteToDeviceAndRetrieveResponse, which frames the payload
 * with WriteToDevice, waits for an ACK and checks the XOR checksum on any reply. DoConnectionOpen
 * must run first, because it creates the m_CurrentSerialPort that the other methods share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Types.Versioning;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.IngenicoDevice
{
    public class IngenicoDeviceImplementation : DeviceImplementationThreadDriven
    {
        #region overridden parents methods

        public override string UniqueDeviceTypeIdentifier
        {
            get { return "c4fbbfc8-45d4-4526-8907-07f69607cf74"; }
        }

        public override bool IsScreenDevice
        {
            get { return false; }
        }

        #endregion

        #region private variables and constants

        /// <summary>
        /// Reset to false by DoConnectionOpen and set true when a 69-character sample line arrives;
        /// FinalizeAndCheckSignature reads it to decide whether pressure stays marked as supported.
        /// </summary>
        private bool m_HasPressure;
        /// <summary>
        /// Opened in DoConnectionOpen and passed to every command; if null is passed instead,
        /// WriteToDeviceAndRetrieveResponse opens a temporary port and disposes it afterwards.
        /// </summary>
        private SerialPort m_CurrentSerialPort;

        #endregion

        #region overridden parents methods

        /// <summary>
        /// Returns at most one packet per call. A read timeout or a line of any other length gives
        /// an empty list. Only TimeoutException is caught, so a non-numeric field throws from the
        /// Parse calls.
        /// </summary>
        protected override ICollection<SignaturePacket> GetSignaturePacketsFromDevice()
        {
            string lastHexString = "";
            int lastState = 0;
            List<SignaturePacket> signaturePackets = new List<SignaturePacket>();
            try
            {
                string hexString = m_CurrentSerialPort.ReadLine();
                lastHexString = hexString;
                lastState = lastHexString.Length;
                // The line length selects the format: 64 (0x40) characters are parsed here and 69
                // characters in the branch below.
                if (lastState.Equals(0x40))// pen up/down
                {
                    // Fields are decimal text at fixed offsets. Z is 63 minus a two-digit field,
                    // and Pressure becomes 512 only when its field reads 0; otherwise it is 0.
                    signaturePackets.Add(new SignaturePacket
                    {
                        X = short.Parse(lastHexString.Substring(15, 4)),
                        Y = short.Parse(lastHexString.Substring(20, 4)),
                        Z = (short)(0x3F - short.Parse(lastHexString.Substring(31, 2))),
                        Pressure = short.Parse(lastHexString.Substring(37, 2)) == 0 ? (short)0x200 : (short)0x00,
                        Time = int.Parse(lastHexString.Substring(45, 8))
                    });
                }
                else if (lastHexString.Length.Equals(69)) // high speed sampling
                {
                    // Recording that a sample line was seen keeps Pressure.Supported true in
                    // FinalizeAndCheckSignature.
                    m_HasPressure = true;
                    // Z is 512 minus a three-digit field, so a field of 100 gives Z = 412;
                    // pressure is taken directly from its three-digit field.
                    signaturePackets.Add(new SignaturePacket
                    {
                        X = short.Parse(lastHexString.Substring(15, 4)),
                        Y = short.Parse(lastHexString.Substring(20, 4)),
                        Z = (short)(0x200 - short.Parse(lastHexString.Substring(33, 3))),
                        Pressure = short.Parse(lastHexString.Substring(49, 3)),
                        Time = int.Parse(lastHexString.Substring(58, 9))
                    });
                }
            }
            catch (TimeoutException)
            {
                // no data received within the read timeout
            }
            return signaturePackets;
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds,
            uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            // Runs only when an image is supplied; otherwise the device receives only the 04 06
            // command.
            if (signingBackgroundImage != null)
            {
                DoPerformShowInformation(signingBackgroundImage);
            }
            #region clear signature device and allow inking
            // Sent without waiting for a reply, so only the ACK read runs and the method returns
            // an empty array.
            WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, new byte[] { 0x04, 0x06 }, false);
            #endregion
        }

        protected override void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds)
        {
            if (confirmationImage != null)
            {
                DoPerformShowInformation(confirmationImage);
            }
            #region clear signature device and allow inking (again)
            WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, new byte[] { 0x04, 0x06 }, false);
            #endregion
        }

        /// <summary>
        /// Sends 04 02 and parses the reply as dash-separated ASCII text; fields 11 and 12 give the
        /// image size, fields 2 to 5 the signature area, and fields 0 and 1 the firmware and
        /// identifier.
        /// </summary>
        protected override void DoConnectionOpen(DeviceInformation deviceInformation, out Size expectedImageSize)
        {
            m_HasPressure = false;
            #region open connection

            // The opened port stays open in the field for later commands; it is not disposed
            // because it is passed in as sp.
            m_CurrentSerialPort = CreateSerialPort();

            List<byte> rawConfig = new List<byte>(WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, new byte[] { 0x04, 0x02 }));
            // The first four bytes of the reply come before the text and are skipped; a reply
            // shorter than four bytes makes RemoveRange throw.
            rawConfig.RemoveRange(0, 4);
            string config = System.Text.Encoding.ASCII.GetString(rawConfig.ToArray());
            string[] configSplit = config.Split(new char[] { '-' });

            #endregion
            #region set and declare properties
            expectedImageSize = new Size(int.Parse(configSplit[11]), int.Parse(configSplit[12]));

            // Width is field 3 minus field 2 and height is field 5 minus field 4; fields 2 = 0 and
            // 3 = 2000 give a width of 2000.
            deviceInformation.SignatureArea.Size = new Size(int.Parse(configSplit[3]) - int.Parse(configSplit[2]), int.Parse(configSplit[5]) - int.Parse(configSplit[4]));
            deviceInformation.Pressure.Maximum = 0x1FF;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 300;
            // The name is a fixed prefix followed by configuration field 0.
            deviceInformation.General.Name = "SC-250 (Firmware:" + configSplit[0];
            deviceInformation.General.DeviceIdentifier = configSplit[1];
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            // 0x10D by 0x99 is 269 by 153 points.
            deviceInformation.PhysicalSizeInMetricUnit = new Size(0x10D, 0x99);

            #endregion
            #region set lcd graphics area in an easier hack than using a SCT command: define the complete signature area as the lower graphics area
            // The command is two prefix bytes followed by four 16-bit values: left 0, top 0, width
            // and height.
            List<byte> signAreaLcd = new List<byte>()
            {
                0x0C, 0x98 // data coordinate format
            };
            signAreaLcd.AddRange(ToByteArrayLittleEndian(0));
            signAreaLcd.AddRange(ToByteArrayLittleEndian(0));
            signAreaLcd.AddRange(ToByteArrayLittleEndian((short)ExpectedImageSize.Width));
            signAreaLcd.AddRange(ToByteArrayLittleEndian((short)ExpectedImageSize.Height));
            WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, signAreaLcd.ToArray(), false);
            #endregion
        }

        /// <summary>
        /// Times must never decrease; equal times pass. Times 10, 20, 15 throw with index 3, time
        /// 15 and previous time 20. An empty array returns the container unchanged.
        /// </summary>
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, SignaturePacket[] signaturePackets, IBinding binding)
        {
            if (!m_HasPressure)
            {
                // No 69-character sample arrived since the connection opened, so pressure is
                // reported as unsupported for this signature.
                deviceInformation.Pressure.Supported = false;
            }
            SignatureDataContainer sigData = new SignatureDataContainer()
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = signaturePackets,
                Binding = binding
            };
            // Holds the 1-based position of the current packet for the exception message.
            int i = 1;
            int lastTime = 0;
            foreach (SignaturePacket sp in signaturePackets)
            {
                if (lastTime > sp.Time)
                {
                    throw new SignatureDataIsInconsistentException(sigData, string.Format(Sdk.Resources.ExceptionMessages.IngenicoDeviceInvalidSignatureErrorWrongTime, i, sp.Time, lastTime));
                }
                lastTime = sp.Time;
                i++;
            }

            return sigData;
        }

        protected override void DoPerformCancelDevice()
        {
            // nothing special to do here
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            #region remap horizontal
            // Each value is scaled from image pixels to signature-area units and rounded half up:
            // area width 2000 over image width 320 gives 6.25, so Left 10 becomes floor(62.5 +
            // 0.5) = 63.
            int x = (int)Math.Floor(clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / (float)ExpectedImageSize.Width) + 0.5f);
            #endregion
            #region remap vertical
            int y = (int)Math.Floor(clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / (float)ExpectedImageSize.Height) + 0.5f);
            #endregion
            #region remap width and height
            int width = (int)Math.Floor(clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / (float)ExpectedImageSize.Width) + 0.5f);
            int height = (int)Math.Floor(clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / (float)ExpectedImageSize.Height) + 0.5f);
            #endregion
            return new Rectangle(x, y, width, height);
        }

        protected override void DoPerformReset()
        {
            // Sent without waiting for a reply.
            WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, new byte[] { 0x04, 0x03 }, false);
        }

        /// <summary>
        /// Encodes the image as PNG, sends the bytes in chunks of up to 1002 bytes, then sends one
        /// execute frame.
        /// </summary>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            #region read pixel data

            byte[] imageBytes;
            using (MemoryStream ms = new MemoryStream())
            {
                informationImage.Save(ms, ImageFormat.Png);
                imageBytes = ms.ToArray();
            }

            #endregion
            #region write pixel data to the device

            // pixel data has to be transferred in chunks
            var chunkSize = 1000 + 2;
            // A 2500-byte PNG needs 3 cycles, with chunks of 1002, 1002 and 496 bytes.
            var cycles = Math.Ceiling((float)imageBytes.Length / chunkSize);
            for (int i = 0; i < cycles; i++)
            {
                var offset = i * chunkSize;
                // Only the last chunk can be shorter than chunkSize.
                var length = offset + chunkSize > imageBytes.Length ? imageBytes.Length - offset : chunkSize;
                var chunk = new byte[length];
                Array.Copy(imageBytes, offset, chunk, 0, chunk.Length);
                // The length field is the chunk size plus 16, written most significant byte first;
                // a 1002-byte chunk gives 1018 = 0x03FA, sent as 03 FA.
                var chunkLength = BitConverter.GetBytes((short)(0xF + chunk.Length + 1));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(chunkLength);

                #region write image pixel data (up to 1kB chunks per cycle)

                List<byte> rawWriteImage = new List<byte>()
                {
                    0x00,
                    chunkLength[0], chunkLength[1],
                    0x05
                };
                rawWriteImage.AddRange(System.Text.Encoding.ASCII.GetBytes("5789374"));
                rawWriteImage.Add(0xF5);
                rawWriteImage.AddRange(chunk);

                WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, rawWriteImage.ToArray(), false);

                #endregion
            }

            #endregion
            #region execute

            // Uses the same big-endian length layout as the chunk frames, with a fixed value of
            // 0x10.
            var executeLength = BitConverter.GetBytes((short)0x10);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(executeLength);

            List<byte> rawWriteImageExecute = new List<byte>()
            {
                0x00,
                executeLength[0], executeLength[1],
                0x99 // execute (SCT 153)
            };
            rawWriteImageExecute.AddRange(System.Text.Encoding.ASCII.GetBytes("5789374"));
            rawWriteImageExecute.Add(0xF6);
            WriteToDeviceAndRetrieveResponse(m_CurrentSerialPort, rawWriteImageExecute.ToArray(), false);
            #endregion
        }

        #endregion
        #region private methods

        /// <summary>
        /// XOR of all bytes, so the result always fits in a byte; an empty buffer gives 0.
        /// </summary>
        private static byte GetCrc(byte[] crcBuffer)
        {
            int crc = 0x0;
            Array.ForEach(crcBuffer, d =>
            {
                crc ^= d;
            });
            return Convert.ToByte(crc);
        }

        /// <summary>
        /// Returns an empty array when the ACK read times out or when needReply is false; otherwise
        /// it returns the reply without its trailing checksum byte.
        /// </summary>
        private byte[] WriteToDeviceAndRetrieveResponse(SerialPort sp, byte[] dataToSend, bool needReply = true,
                                                                                                       bool waitForAckNeg = false)
        {
            var currentSerial = sp ?? CreateSerialPort();
            try
            {
                #region write to device and get ack (and nack if needed)

                try
                {
                    WriteToDevice(dataToSend, currentSerial);

                    byte ready;
                    do
                    {
                        // When waitForAckNeg is false, a single byte is read and the method goes
                        // on whether it was an ACK or not.
                        ready = (byte)currentSerial.ReadByte();
                        if (ready.Equals(0x06)) // ACK
                        {
                            break;
                        }
                        // NACK: read again if requested
                    } while (waitForAckNeg);
                }
                catch (TimeoutException)
                {
                    return new byte[0];
                }

                #endregion
                #region fetch answer

                if (!needReply)
                {
                    return new byte[0];
                }
                List<byte> message = new List<byte>();
                int numRetries = 3;
                // Each pass reads until a read timeout (500 ms), so collection ends only after
                // three timeouts in a row.
                while (numRetries-- > 0)
                {
                    try
                    {
                        while (true)
                        {
                            message.Add((byte)currentSerial.ReadByte());
                        }
                    }
                    catch (TimeoutException) { }
                }

                #endregion
                #region check received answer

                if (message.Count > 0)
                {
                    // The last byte is the XOR checksum of all bytes before it, and a mismatch
                    // throws.
                    byte receivedCrc = message[message.Count - 1];
                    message.RemoveAt(message.Count - 1);
                    if (!receivedCrc.Equals(GetCrc(message.ToArray())))
                    {
                        throw new ApplicationException(Resources.ExceptionMessages.IngenicoDeviceInvalidMessageReceived);
                    }
                }

                #endregion
                return message.ToArray();
            }
            finally
            {
                // Leftover bytes are discarded so they cannot mix into the next command's reply.
                currentSerial.DiscardInBuffer();
                currentSerial.DiscardOutBuffer();
                // Only a port created here is disposed; the caller's port stays open.
                if (!currentSerial.Equals(sp))
                {
                    currentSerial.Dispose();
                }
            }
        }

        /// <summary>
        /// Frame: 0x05, the payload, then the XOR of every earlier byte. For payload 04 02 the
        /// checksum is 05 ^ 04 ^ 02 = 03, so 05 04 02 03 is sent.
        /// </summary>
        private static void WriteToDevice(byte[] dataToSend, SerialPort sp)
        {
            sp.DiscardInBuffer();
            sp.DiscardOutBuffer();

            List<byte> request = new List<byte> { 0x05 };
            request.AddRange(dataToSend);
            request.Add(GetCrc(request.ToArray())); // send crc of current buffer

            sp.Write(request.ToArray(), 0, request.Count);
        }

        private SerialPort CreateSerialPort()
        {
            #region make sure we got serial connection config
            // Only SerialConnectionSettings are accepted; null or any other settings type throws.
            if (ConnectionSettings == null || !(ConnectionSettings is SerialConnectionSettings))
            {
                throw new ApplicationException(Resources.ExceptionMessages.IngenicoDeviceNoSerialConnection);
            }
            var sc = (ConnectionSettings as SerialConnectionSettings);
            #endregion
            #region create and open serial connection
            var port = new SerialPort(sc.ComPort, sc.BaudRate, sc.Parity, sc.DataBits, sc.StopBits)
            {
                ReadTimeout = 500,
                WriteTimeout = 500
            };
            // Allows up to 40 attempts with 100 ms pauses between them, about 3.9 seconds in all;
            // the exception from the last attempt is rethrown.
            int numRetries = 40;
            while (numRetries-- > 0)
            {
                try
                {
                    port.Open();
                    break;
                }
                catch
                {
                    if (numRetries == 0)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            #endregion
            port.DiscardInBuffer();
            port.DiscardOutBuffer();
            return port;
        }

        /// <summary>
        /// Reverses the bytes on little-endian hosts, so the result is always most significant byte
        /// first: 640 (0x0280) gives 02 80.
        /// </summary>
        private IEnumerable<byte> ToByteArrayLittleEndian(short s)
        {
            byte[] r = BitConverter.GetBytes(s);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(r);
            return r;
        }

        #endregion
    }
}
