using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace BeaconComms
{
    /// <summary>
    /// Serial link to a beacon. A handler on the port's thread splits incoming bytes into STM and
    /// LPC frames and queues them in packetsIn. The command methods send a frame and then take the
    /// matching reply off that queue.
    /// </summary>
    class BeaconDebugComs
    {
        private uint serial;
        private SerialPort BeaconPort;
        const int defaultTimeout = 1000;

        private List<recievedPacket> packetsIn;
        private byte[] rxBytes;

        private const int ackFlag = 0x41;   //'A'
        private const int nackFlag = 0x4E;  //'N'

        private beaconTypes connectedType = beaconTypes.NotChecked;
        /// <summary>
        /// The unit type is read once per open and cached. Opening or closing the port resets it to
        /// NotChecked.
        /// </summary>
        public beaconTypes getType
        {
            get
            {
                if (!isOpen) return beaconTypes.NotChecked;
                if (connectedType == beaconTypes.NotChecked)
                    connectedType = readUnitType();

                return connectedType;
            }
        }

        public bool isRover
        {
            get
            {
                if (!isOpen) return false;
                if (connectedType == beaconTypes.NotChecked)
                    connectedType = readUnitType();

                return (connectedType == beaconTypes.VIPS_Rover || connectedType == beaconTypes.Unknown_Rover);
            }
        }

        /// <summary>
        /// Reading the type is what sets serial, so the type is fetched first. serial stays 0 when
        /// the type came from the STM reply.
        /// </summary>
        public uint SerialNumber
        {
            get
            {
                if (!isOpen) return 0;
                if (connectedType == beaconTypes.NotChecked)
                    connectedType = readUnitType();
                return serial;
            }
        }

        /// <summary>
        /// A reply shorter than 256 bytes is replaced by 256 zero bytes, so every field of the
        /// result reads as zero.
        /// </summary>
        public VIPSUnitInfo getUnitInfo()
        {
            byte[] dataOut;
            sendCommandAwaitReply(0x47, 0x4E, out dataOut);   // G N

            if (dataOut.Length >= 256)
            {

                // The array is pinned so PtrToStructure reads from an address the garbage
                // collector can't move. The handle is freed straight after.
                GCHandle pinnedStuff = GCHandle.Alloc(dataOut, GCHandleType.Pinned);
                VIPSUnitInfo res = (VIPSUnitInfo)Marshal.PtrToStructure(
                    pinnedStuff.AddrOfPinnedObject(), typeof(VIPSUnitInfo));
                pinnedStuff.Free();
                return res;
            }
            else
            {
                dataOut = new byte[256];      //for ease, just create an empty version of the block
                for (int i = 0; i < 256; i++) dataOut[i] = 0x00;

                GCHandle pinnedStuff = GCHandle.Alloc(dataOut, GCHandleType.Pinned);
                VIPSUnitInfo res = (VIPSUnitInfo)Marshal.PtrToStructure(
                    pinnedStuff.AddrOfPinnedObject(), typeof(VIPSUnitInfo));
                pinnedStuff.Free();
                return res;
            }
        }

        /// <summary>
        /// Returns null when the reply is shorter than 6 bytes. Power is held in half units, so a
        /// raw 30 gives 15.0.
        /// </summary>
        public RadioSettings getRadioSettings()
        {
            byte[] dataOut;
            sendCommandAwaitReply(0x47, 0x57, out dataOut);   // G W

            if (dataOut.Length >= 6)
            {
                RadioSettings res = new RadioSettings();

                GCHandle pinnedStuff = GCHandle.Alloc(dataOut, GCHandleType.Pinned);
                VIPSRadioSettings dataStuff = (VIPSRadioSettings)Marshal.PtrToStructure(
                    pinnedStuff.AddrOfPinnedObject(), typeof(VIPSRadioSettings));
                pinnedStuff.Free();

                res.channel = dataStuff.channel;
                res.LeadingEdgeThreshold = dataStuff.leadingEdge;
                res.power = dataStuff.power / 2.0f;
                res.preamble = dataStuff.preamble;
                // Flag bits: 0x01 is smart power, 0x02 is PRF64 (otherwise PRF16), and 0x04 is the
                // DecaWave SFD (otherwise IEEE).
                res.PRF = (dataStuff.flags & 0x02) > 0 ? RadioSettings.ePRF.PRF64 : RadioSettings.ePRF.PRF16;
                res.SFD = (dataStuff.flags & 0x04) > 0 ? RadioSettings.eSFD.DecaWave : RadioSettings.eSFD.IEEE;
                res.smartPower = (dataStuff.flags & 0x01) > 0;
                res.customReg = (dataStuff.customRegisters > 0);
                return res;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns null when the G S reply is shorter than 29 bytes. Otherwise each beacon is
        /// fetched with its own G O request.
        /// </summary>
        public SiteConfiguration GetSiteDetails()
        {
            byte[] dataOut;
            sendCommandAwaitReply(0x47, 0x53, out dataOut);   // G S

            if (dataOut.Length >= 29)
            {
                SiteConfiguration config = new SiteConfiguration();
                GCHandle pinnedStuff = GCHandle.Alloc(dataOut, GCHandleType.Pinned);
                VIPSConfigStart wholeConfig = (VIPSConfigStart)Marshal.PtrToStructure(
                    pinnedStuff.AddrOfPinnedObject(), typeof(VIPSConfigStart));
                pinnedStuff.Free();


                int BeaconCount = 0;
                config.Alt = wholeConfig.Altitude;
                BeaconCount = wholeConfig.numberBeacons;
                // Date and Time bytes are printed from index 2 down to 0, and the year is prefixed
                // with 20.
                config.Date = string.Format("{0:00}/{1:00}/20{2:00}", wholeConfig.Date[2], wholeConfig.Date[1], wholeConfig.Date[0]);
                config.Time = string.Format("{0:00}:{1:00}:{2:00}", wholeConfig.Time[2], wholeConfig.Time[1], wholeConfig.Time[0]);
                config.indoorOnly = (wholeConfig.indoor == 1);
                config.Lat = wholeConfig.Latitude;
                config.Lon = wholeConfig.Longitude;
                config.Rot = wholeConfig.Rotation;
                config.timeSource = wholeConfig.timeSource;
                config.ID = wholeConfig.siteID;
                config.HighAccuracy = wholeConfig.PingMode == 1;
                config.OutputMode = wholeConfig.OutputMode;
                config.OutputFormat = wholeConfig.OutputFormat;
                config.Latency = wholeConfig.Latency;

                for (int i = 0; i < BeaconCount; i++)
                {
                    BeaconDetails det = new BeaconDetails();
                    // The beacon index goes out as 4 bytes in machine byte order.
                    byte[] pkt = BitConverter.GetBytes(i);
                    if (sendCommandAwaitReply(0x47, 0x4F, out dataOut, pkt) && dataOut.Length >= 20)
                    {
                        pinnedStuff = GCHandle.Alloc(dataOut, GCHandleType.Pinned);
                        VIPSConfigBeacon wholebeacon = (VIPSConfigBeacon)Marshal.PtrToStructure(
                            pinnedStuff.AddrOfPinnedObject(), typeof(VIPSConfigBeacon));
                        pinnedStuff.Free();
                        det.x = wholebeacon.x;
                        det.y = wholebeacon.y;
                        det.z = wholebeacon.z;
                        det.delay = wholebeacon.delay;
                        det.ID = wholebeacon.ID;
                    }
                    // Added even when its request failed, left at defaults, so Beacons keeps one
                    // entry per index.
                    config.Beacons.Add(det);
                }

                return config;
            }
            else
            {
                return null;
            }
        }

        #region COMMON PORT CONTROL
        public bool isOpen
        {
            get
            {
                return (BeaconPort != null && BeaconPort.IsOpen);
            }
        }

        /// <summary>
        /// The finalizer closes the port if the owner never did.
        /// </summary>
        ~BeaconDebugComs()
        {
            closeComPort();
        }

        /// <summary>
        /// Errors while closing are swallowed. BeaconPort is null afterwards either way.
        /// </summary>
        public void closeComPort()
        {
            connectedType = beaconTypes.NotChecked;
            try
            {
                if (BeaconPort != null)
                {
                    if (BeaconPort.IsOpen)
                        BeaconPort.Close();
                    BeaconPort = null;
                }
            }
            catch
            {
                BeaconPort = null;
            }
        }

        /// <summary>
        /// Open the port on specified port number
        /// </summary>
        /// <param name="portName">port to open</param>
        /// <returns>success or not</returns>
        public bool openComPort(string portName)
        {
            connectedType = beaconTypes.NotChecked;
            try
            {
                // 115200 baud, 8 data bits, no parity, one stop bit, DTR on, no handshake. Reads
                // time out after defaultTimeout ms.
                BeaconPort = new SerialPort();
                BeaconPort.BaudRate = 115200;
                BeaconPort.DataBits = 8;
                BeaconPort.StopBits = StopBits.One;
                BeaconPort.Parity = Parity.None;
                BeaconPort.DtrEnable = true;
                BeaconPort.Handshake = Handshake.None;
                BeaconPort.PortName = portName;
                BeaconPort.ReadTimeout = defaultTimeout;

                BeaconPort.Open();

                // The buffers are created before the handler is attached, so the handler never
                // sees them null. Bytes that arrived before then are discarded by the flush.
                packetsIn = new List<recievedPacket>();
                rxBytes = new byte[0];
                BeaconPort.DataReceived += new SerialDataReceivedEventHandler(BeaconPort_DataReceived);
                flushComPort();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Failed to open COM port");
                BeaconPort = null;
                return false;
            }

            if (BeaconPort.IsOpen == false)
            {
                System.Windows.Forms.MessageBox.Show("Failed to open COM port");
                BeaconPort = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends every waiting byte to rxBytes. It then keeps cutting consumed bytes off the
        /// front until findMessageInRxBytes reports nothing more to consume.
        /// </summary>
        private void BeaconPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int oldLength = rxBytes.Length;
            int newLength = BeaconPort.BytesToRead;
            Array.Resize(ref rxBytes, oldLength + newLength);
            BeaconPort.Read(rxBytes, oldLength, newLength);

            int res;
            do
            {
                res = findMessageInRxBytes();
                // res counts the bytes consumed: a decoded frame plus any unmatched bytes ahead of
                // it.
                if (res > 0)
                {
                    if (res == rxBytes.Length)
                    {
                        rxBytes = new byte[0];
                    }
                    else
                    {
                        byte[] temp = new byte[rxBytes.Length - res];
                        Array.Copy(rxBytes, res, temp, 0, rxBytes.Length - res);
                        rxBytes = new byte[rxBytes.Length - res];
                        Array.Copy(temp, rxBytes, temp.Length);
                    }
                }
            } while (res > 0);
        }

        /// <summary>
        /// Returns how many leading bytes can be dropped. An incomplete frame start returns its
        /// offset so it can wait for more bytes, and 0 means nothing can be dropped yet. If no
        /// frame is found, the whole buffer is consumed.
        /// </summary>
        private int findMessageInRxBytes()
        {
            int i = 0;
            UInt32 length = 0;

            for (i = 0; i < rxBytes.Length; i++)
            {
                //3 choices
                // an STM response 0xFF 0xLL 0xNN .... 0xCC 0xCC - these are from the beacons operational mode and resolving ranges
                if (rxBytes[i] == 0xFF)
                {
                    // Needs the length byte before deciding. An STM frame is 0xFF, length,
                    // command, ack, length - 5 payload bytes and a 2-byte CRC, so length + 1 bytes
                    // in all.
                    if (i + 3 > rxBytes.Length) return i;
                    length = rxBytes[i + 1];
                    if (length >= 5 && length <= 40)        //min payload is just 1 byte for the id, max response is payload size is 32 beacons
                    {
                        // If the CRC fails, scanning moves on to the next byte.
                        if (rxBytes.Length < i + length + 1) return i;
                        if (decodeSTMFrom(i))
                            return i + (int)length + 1;
                    }
                }
                // else it will be a LPC packet 0xXX 0x20 0xCC 0x20 0x {4 bytes} ..... payload....      
                else if (rxBytes[i] == ackFlag || rxBytes[i] == nackFlag)
                {
                    //need min length to identify it
                    if (i + 8 > rxBytes.Length) return i;
                    // Eight header bytes: type 'A' or 'N', 0x20, a command between 'A' and 'Z',
                    // 0x20, then a 4-byte length. The whole frame is length + 8 bytes.
                    if (rxBytes[i + 1] == 0x20 && rxBytes[i + 2] >= ackFlag && rxBytes[i + 2] <= 0x5A && rxBytes[i + 3] == 0x20)
                    {
                        length = BitConverter.ToUInt32(rxBytes, i + 4);
                        // Lengths over 5000 are taken as a false match rather than waited for.
                        if (length <= 5000)
                        {
                            //need to get all of the packet to be valid
                            if (rxBytes.Length < i + length + 8) return i;
                            if (decodeLPC(i, length))
                                return i + (int)length + 8;
                        }
                    }
                }
                // else STM diagnostic response 0xRR 0x20 0x20 0xCC .... payload   - these are junk data from the STM diagnostic mode, only used to extend the debug commands of the STM, not for any ranging

            }
            return i;
        }

        /// <summary>
        /// The last two bytes are trimmed only when they equal the CRC of the rest, low byte first;
        /// otherwise the whole length is kept. With length 2, the CRC of no bytes is 0, which
        /// matches the zero CRC sendBeaconCommand appends to an empty payload.
        /// </summary>
        private bool decodeLPC(int index, uint length)
        {
            recievedPacket packet = new recievedPacket();
            packet.sender = recievedPacket.packetType.LPCPacket;
            packet.commandID = rxBytes[index + 2];

            ushort crc = 0;
            if (length >= 2)
                crc = getCRC(rxBytes, index + 8, (int)length - 2);

            byte[] gotCRC = BitConverter.GetBytes(crc);
            if (length >= 2 && gotCRC[0] == rxBytes[index + 8 + length - 2]
                && gotCRC[1] == rxBytes[index + 8 + length - 1])
                packet.hadChecksum = true;
            else
                packet.hadChecksum = false;

            // Trim off the checksum, but not payloads that didnt have it appended (i.e. fixed length)
            int payloadLen = (int)length;
            if (packet.hadChecksum) payloadLen -= 2;

            // ACK is set only for frames starting with 'A'.
            if (rxBytes[index] == ackFlag) packet.ACK = true;
            packet.payload = new byte[payloadLen];
            Array.Copy(rxBytes, index + 8, packet.payload, 0, payloadLen);

            // The lock is shared with the reply readers, which remove packets from the same list.
            lock (packetsIn)
                packetsIn.Add(packet);
            Console.WriteLine("Decoded LPC packet " + ((char)packet.commandID).ToString());
            return true;
        }

        /// <summary>
        /// The CRC covers the bytes from 0xFF up to the checksum, and the checksum is sent high
        /// byte first. A mismatch leaves the frame unqueued and returns false.
        /// </summary>
        private bool decodeSTMFrom(int index)
        {
            recievedPacket packet = new recievedPacket();
            int rawLength = rxBytes[index + 1];
            packet.commandID = rxBytes[index + 2];
            packet.payload = new byte[rawLength - 5];
            Array.Copy(rxBytes, index + 4, packet.payload, 0, packet.payload.Length);
            packet.sender = recievedPacket.packetType.STMPacket;
            // A byte 3 of 0x01 marks an ACK.
            if (rxBytes[index + 3] == 0x01) packet.ACK = true; else packet.ACK = false;

            byte[] checkData = BitConverter.GetBytes(getCRC(rxBytes, index, rawLength - 1)).Reverse().ToArray();

            if (rxBytes[index + rawLength - 1] == checkData[0]
                && rxBytes[index + rawLength - 0] == checkData[1])
            {
                packet.hadChecksum = true;
                lock (packetsIn)
                    packetsIn.Add(packet);

                Console.WriteLine("Decoded STM packet 0x" + packet.commandID.ToString("X2"));
                return true;
            }
            return false;
        }
        #endregion

        #region GENERIC MESSAGE HANDLING
        //Sends the fw command to put the STM in LPC mode, (pass through)
        public void enterLPCMode()
        {
            // Waits a full defaultTimeout after the reply wait, then discards anything left on the
            // port.
            sendSTMCommand(0x40, defaultTimeout);
            Thread.Sleep(defaultTimeout);
            flushComPort();
        }

        // Similar to the above, but also puts the LPC in command mode at the same time
        public void enterBeaconMode()
        {
            //with NACK flag, beacon will send a balnk NACK (indicating no error) response
            sendBeaconCommand(0x53, nackFlag, null, true);
            Thread.Sleep(1500);     //the LPC may need to do a reset, so wait a bit for it to come back online
            flushComPort();
        }

        // Get the LPC type (rover or beacon, running test firmware)
        //Use the LPC command check version, and if no response, decode the STM command check comms response
        private beaconTypes readUnitType()
        {
            byte[] reply;
            byte deviceType = 0;
            byte deviceSubtype = 0;
            // The LPC is asked first, and the STM is queried only if the LPC doesn't answer within
            // 100 ms. getUnitInfo then repeats the G N request to read the full block.
            if (sendCommandAwaitReply((byte)'G', (byte)'N', out reply, null, true))
            {
                VIPSUnitInfo info = this.getUnitInfo();
                deviceType = info.UnitType;
                deviceSubtype = info.SubType;
                serial = info.SerialNumber;
            }
            else if (sendSTMCommand(0x7E, out reply))
            {
                // In the STM reply, bytes 1 and 2 carry type and subtype. No serial number is
                // available this way.
                deviceType = reply[1];
                deviceSubtype = reply[2];
                serial = 0;
            }

            // Any other type is Unknown_Type, including 0 when neither side answered.
            if (deviceType == 0x68)
            {
                switch (deviceSubtype)
                {
                    case 0x01: return beaconTypes.VIPS_Beacon;
                    case 0x02: return beaconTypes.VIPS_RMM;
                    case 0x03: return beaconTypes.VIPS_MicroBeacon;
                    case 0x81: return beaconTypes.VIPS_Rover;
                    default:
                        {
                            // Unlisted subtypes with the high bit set are treated as rovers.
                            if ((deviceSubtype & 0x80) == 0x80)
                                return beaconTypes.Unknown_Rover;
                            return beaconTypes.Unknown_Beacon;
                        }
                }
            }
            else
            {
                return beaconTypes.Unknown_Type;
            }
        }

        // Get raw data from the STM comms interface to VIPS commands. Always passed back as binary.
        // These STM commands can be textual or binary (e.g. pass through command) so exact responses have to be custom coded.
        private bool readSTMReply(byte commandByte, out byte[] reply, int timeout = defaultTimeout)
        {
            Console.WriteLine("Looking fo STM reply to command 0x" + commandByte.ToString("X2"));
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The loop runs past the timeout while packets are still queued. Packets at the head
            // that are not STM replies to this command are discarded, so other queued replies are
            // lost.
            while ((sw.ElapsedMilliseconds < timeout) || packetsIn.Count > 0)
            {
                if (packetsIn.Count > 0)
                {
                    lock (packetsIn)
                    {
                        if (packetsIn[0].sender == recievedPacket.packetType.STMPacket &&
                            packetsIn[0].commandID == commandByte)
                        {
                            reply = packetsIn[0].payload;
                            packetsIn.RemoveAt(0);
                            Console.WriteLine("Got reply of length " + reply.Length.ToString());
                            return true;
                        }
                        packetsIn.RemoveAt(0);  // if its there but didnt match, get rid of it
                    }
                }
                else
                    Thread.Sleep(100);
            }
            Console.WriteLine("Timeout waiting for reply");
            reply = new byte[0];
            return false;
        }

        // Sends STM commands and waits for a reply. 
        // This is different to sendCommandAwaitReply which waits for a LPC response
        public bool sendSTMCommand(byte commandByte, int timeout = defaultTimeout)
        {
            Console.WriteLine("Sending STM command 0x" + commandByte.ToString("X2"));
            // The length byte counts the whole frame: 2 header bytes, the command and the 2-byte
            // CRC, so 5 here. The CRC covers header and command and is sent high byte first.
            List<byte> data = new List<byte> { 0x07, 0x04 + 1, commandByte };
            ushort crc16_data = getCRC(data.ToArray());
            data.AddRange(BitConverter.GetBytes(crc16_data).Reverse());
            BeaconPort.Write(data.ToArray(), 0, data.Count);
            byte[] recv;
            return readSTMReply(commandByte, out recv, timeout);
        }

        public bool sendSTMCommand(byte[] commandBytes, int timeout = defaultTimeout)
        {
            Console.WriteLine("Sending STM command 0x" + commandBytes[0].ToString("X2"));
            // Same framing with n command bytes, so the length is 4 + n. The first byte is the
            // command matched in the reply.
            List<byte> data = new List<byte> { 0x07, (byte)(4 + commandBytes.Length) };
            data.AddRange(commandBytes);
            ushort crc16_data = getCRC(data.ToArray());
            data.AddRange(BitConverter.GetBytes(crc16_data).Reverse());
            BeaconPort.Write(data.ToArray(), 0, data.Count);
            byte[] recv;
            return readSTMReply(commandBytes[0], out recv, timeout);
        }

        public bool sendSTMCommand(byte commandByte, out byte[] dataOut, int timeout = defaultTimeout)
        {
            Console.WriteLine("Sending STM command 0x" + commandByte.ToString("X2"));
            List<byte> data = new List<byte> { 0x07, 0x04 + 1, commandByte };
            ushort crc16_data = getCRC(data.ToArray());
            data.AddRange(BitConverter.GetBytes(crc16_data).Reverse());
            BeaconPort.Write(data.ToArray(), 0, data.Count);
            return readSTMReply(commandByte, out dataOut, timeout);
        }

        // Flushes the whole port - used when closing since its a global port not just local.
        public void flushComPort()
        {
            // Discards only what the driver holds. Bytes already moved into rxBytes or packetsIn
            // are kept.
            byte[] buf = new byte[BeaconPort.BytesToRead];
            BeaconPort.Read(buf, 0, buf.Length);
        }

        #endregion

        #region COMMAND AND RESPONSE HANDLING
        /// <summary>
        /// Send a command to the beacon and wait for the LPC reply to the same command.
        /// </summary>
        /// <param name="command">Command identifier</param>
        /// <returns>Whether a matching reply was received</returns>
        public bool sendCommandAwaitReply(byte type, byte command, out byte[] dataOut, byte[] payload = null, bool addChecksum = true, int timeout = 100)
        {
            // Replies get a 100 ms wait by default here, shorter than the defaultTimeout used
            // elsewhere.
            if (!sendBeaconCommand(type, command, payload, addChecksum))
            {
                dataOut = new byte[0];
                return false;
            }
            return getBeaconReply(command, out dataOut, timeout);
        }

        /// <summary>
        /// Sends a reset command to the LPC, which will then disconnect the serial port and reset the MCU.
        /// The only way to then reopen the port is to configure the LPC for debug again via an STM command.
        /// This method returns instantly, and will not allow the LPC to respond. Not useful as a connection test.
        /// </summary>
        public void sendLPCReset()
        {
            //According to the firmware, no ACK at all will be sent, the MCU will reset immediately.
            // This resets and reboots the LPC to a VIPS compatible standalone mode.
            sendBeaconCommand(0x44, 0x4d, null, false);
        }

        /// <summary>
        /// Sends raw data over the Modem Serial port to whatever is connected.
        /// </summary>
        /// <param name="data">Data to send. May be strings, or data dumped from the DECA bootloader and sent back</param>
        private void rawSend(byte[] data, int offset, int length)
        {
            BeaconPort.Write(data, offset, length);
        }

        
        /// <summary>
        /// Get crc of whole payload.
        /// </summary>
        /// <param name="data"> Data to be CRC'd. Frequently the size of the payload with its header removed</param>
        /// <returns> CRC 16 of the  data</returns>
        public static ushort getCRC(byte[] data)
        {
            // Polynomial 0x1021, processed a byte at a time from a start value of 0. An empty
            // array gives 0.
            if (data.Length == 0) return 0;

            ushort crc = 0;
            int num = data.Length;

            Byte temp;
            int j = 0;
            while (num-- > 0)
            {
                temp = (byte)((crc >> 8) ^ data[j++]);
                temp ^= (byte)(temp >> 4);
                crc = (ushort)((crc << 8) ^ (temp << 12) ^ (temp << 5) ^ temp);
            }
            return crc;

        }

        /// <summary>
        /// Get crc of part of a buffer.
        /// </summary>
        /// <param name="data"> Data to be CRC'd. Frequently the size of the payload with its header removed</param>
        /// <returns> CRC 16 of the  data</returns>
        public static ushort getCRC(byte[] data, int start, int len)
        {
            // Returns 0 for an empty buffer or for len 0. The caller must keep start + len inside
            // data.
            if (data.Length == 0) return 0;

            ushort crc = 0;
            int num = len;

            Byte temp;
            int j = start;
            while (num-- > 0)
            {
                temp = (byte)((crc >> 8) ^ data[j++]);
                temp ^= (byte)(temp >> 4);
                crc = (ushort)((crc << 8) ^ (temp << 12) ^ (temp << 5) ^ temp);
            }
            return crc;

        }

        /// <summary>
        /// Wait for the LPC reply to a specific command.
        /// </summary>
        /// <param name="command">The command byte that should be placed at offset 2.</param>
        /// <returns>Packet is passed back as byte payload.</returns>
        public bool getBeaconReply(byte command, out byte[] payload, int timeout = defaultTimeout)
        {
            Console.WriteLine("Looking fo LPC reply to command " + ((char)command).ToString());
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Same queue rules as readSTMReply. The wait outlasts the timeout while packets
            // remain, and head packets for other commands are discarded.
            while ((sw.ElapsedMilliseconds < timeout) || packetsIn.Count > 0)
            {
                if (packetsIn.Count > 0)
                {
                    lock (packetsIn)
                    {
                        if (packetsIn[0].sender == recievedPacket.packetType.LPCPacket &&
                            packetsIn[0].commandID == command)
                        {
                            payload = packetsIn[0].payload;
                            packetsIn.RemoveAt(0);
                            Console.WriteLine("Got reply of length " + payload.Length.ToString());
                            return true;
                        }
                        packetsIn.RemoveAt(0);  // if its there but didnt match, get rid of it
                    }
                }
                else
                    Thread.Sleep(100);
            }
            Console.WriteLine("Timeout waiting for reply");
            payload = new byte[0];
            return false;
        }


        /// <summary>
        /// Sends a message to the Beacon in a specified format
        /// checksum will be added automatically to the end.
        /// 
        /// </summary>
        /// <param name="type">String used to distinguish between sync, async, ack and nack commands (i.e. CBYZ)</param>
        /// <param name="command">Command identifier</param>
        /// <param name="payload">Payload to append, may be nulled</param>
        public bool sendBeaconCommand(byte type, byte command, byte[] payload = null, bool addChecksum = true)
        {
            Console.WriteLine("Send command " + ((char)type).ToString()
                                + " " + ((char)command).ToString());

            if (BeaconPort == null || !BeaconPort.IsOpen) return false;

            // Frame layout: type, 0x20, command, 0x20, a 4-byte length in machine byte order, the
            // payload, then an optional 2-byte CRC. The length includes the CRC.
            List<byte> txbytes = new List<byte>() { type, 0x20, command, 0x20 };
            int lenPayld = 0;

            if (addChecksum) lenPayld += 2;
            if (payload != null) lenPayld += payload.Length;

            // For example, a 3-byte payload with checksum gives length 5 and a 13-byte frame.
            txbytes.AddRange(BitConverter.GetBytes((UInt32)lenPayld));

            if (payload != null && payload.Length > 0)
                txbytes.AddRange(payload);

            if (addChecksum)
            {
                if (payload != null && payload.Length > 0)
                {
                    // CRC of the payload only, low byte first. An empty payload gets 0.
                    ushort crc = getCRC(payload);
                    txbytes.AddRange(BitConverter.GetBytes(crc));
                }
                else
                    txbytes.AddRange(BitConverter.GetBytes((UInt16)0));
            }

            byte[] output = txbytes.ToArray();
            BeaconPort.Write(output, 0, output.Length);
            return true;
        }
        #endregion

        #region SPECIAL READERS

        /// <summary>
        /// Interrogates the beacon directly to find its sequence ID
        /// </summary>
        /// <returns></returns>
        public uint getCurrentID()
        {
            // Asks with G B first and falls back to G U. The first reply byte is the ID, and 0
            // means no answer.
            if (!sendBeaconCommand(0x47, 0x42, null, true))
                return 0;

            // Gives the reply time to arrive before the wait starts.
            Thread.Sleep(100);
            byte[] retVal;

            if (getBeaconReply(0x42, out retVal))
            {
                if (retVal.Length > 0)
                    return retVal[0];
            }
            else
            {
                sendBeaconCommand(0x47, 0x55, null, true);

                Thread.Sleep(100);
                if (getBeaconReply(0x55, out retVal))
                {
                    if (retVal.Length > 0)
                        return retVal[0];
                }
            }
            return 0;
        }

        public uint getUniqID()
        {
            sendBeaconCommand(0x47, 0x55, null, true);

            Thread.Sleep(100);
            byte[] retVal;

            // The width follows the reply length: 1, 2, or at least 4 bytes, read in machine byte
            // order. Any other length gives 0.
            if (getBeaconReply(0x55, out retVal))
            {
                if (retVal.Length == 1)
                    return retVal[0];
                else if (retVal.Length == 2)
                    return BitConverter.ToUInt16(retVal, 0);
                else if (retVal.Length >= 4)
                    return BitConverter.ToUInt32(retVal, 0);
            }
            return 0;
        }

        #endregion

    }

    /// <summary>
    /// One decoded frame. ACK comes from an 'A' type byte for LPC frames and from 0x01 in byte 3
    /// for STM frames. The payload excludes the header and any stripped CRC.
    /// </summary>
    class recievedPacket
    {
        public enum packetType
        {
            STMPacket,
            LPCPacket,
            other
        }

        public packetType sender;
        public byte[] payload;
        public byte commandID = 0;
        public bool ACK = false;
        public bool hadChecksum;
    }
}
