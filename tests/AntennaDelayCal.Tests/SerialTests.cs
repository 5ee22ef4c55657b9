/*
 * Tests the serial side of the program with no port open. LpcReply and StmReply build byte frames
 * in two layouts. Decode puts those bytes into a BeaconDebugComs buffer and drains it through
 * findMessageInRxBytes, the same way the receive handler does. RangeReply builds packets that are
 * already decoded; these go straight into the packetsIn list the form reads, to test the range
 * result, a whole measuring run, and its delay calculation. The last test checks that the port
 * list refresh matches the ports the system reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BeaconComms;
using Xunit;
using static AntennaDelayCal.Tests.FormHelper;
using MainForm = AntennaDelayCal.AntennaDelayCal;

namespace AntennaDelayCal.Tests
{
    // no serial port here: the bytes and packets a beacon would send are seeded
    public class SerialTests
    {
        static byte[] LpcReply(byte command, byte[] payload, bool goodChecksum)
        {
            // Four header bytes, the third of them the command.
            List<byte> bytes = new List<byte> { 0x41, 0x20, command, 0x20 };
            // The length covers the payload plus the two checksum bytes; a 5-byte payload gives 7.
            bytes.AddRange(BitConverter.GetBytes((uint)payload.Length + 2));
            bytes.AddRange(payload);
            ushort crc = BeaconDebugComs.getCRC(payload);
            // The CRC is taken over the payload alone, written in machine byte order; a bad
            // checksum is its bitwise complement, which never equals it.
            bytes.AddRange(BitConverter.GetBytes(goodChecksum ? crc : (ushort)~crc));
            return bytes.ToArray();
        }

        static byte[] StmReply(byte command, byte[] payload, bool goodChecksum)
        {
            // The length byte is the payload size plus 5, which counts every byte after the first;
            // a 6-byte payload gives 11 in a 12-byte frame.
            List<byte> bytes = new List<byte> { 0xFF, (byte)(payload.Length + 5), command, 0x01 };
            bytes.AddRange(payload);
            ushort crc = BeaconDebugComs.getCRC(bytes.ToArray());
            // Here the CRC covers the header and the payload, and its bytes are reversed from
            // BitConverter order, the opposite order to LPC frames.
            bytes.AddRange(BitConverter.GetBytes(goodChecksum ? crc : (ushort)~crc).Reverse());
            return bytes.ToArray();
        }

        static recievedPacket RangeReply(uint from, uint to, short count, float range)
        {
            // An 8-byte payload: sender and receiver as one byte each, then a 2-byte count and a
            // 4-byte float range.
            byte[] payload = new byte[] { (byte)from, (byte)to }.Concat(BitConverter.GetBytes(count)).Concat(BitConverter.GetBytes(range)).ToArray();
            return new recievedPacket { sender = recievedPacket.packetType.LPCPacket, commandID = 82, payload = payload, hadChecksum = true, ACK = true };
        }

        static List<recievedPacket> Decode(params byte[][] replies)
        {
            BeaconDebugComs coms = new BeaconDebugComs();
            List<recievedPacket> packets = new List<recievedPacket>();
            // The decoder adds each frame it finds to this list, which is the one returned.
            Set(coms, "packetsIn", packets);
            Set(coms, "rxBytes", replies.SelectMany(r => r).ToArray());
            int used;
            do
            {   // as BeaconPort_DataReceived does with the bytes read
                // Each call consumes the bytes of one frame, and those bytes are cut off the
                // buffer; the loop ends when a call consumes none.
                used = (int)Call(coms, "findMessageInRxBytes");
                Set(coms, "rxBytes", Get<byte[]>(coms, "rxBytes").Skip(used).ToArray());
            } while (used > 0);
            return packets;
        }

        [Fact]
        public void LpcRepliesKeepTheirPayloadAndSayWhetherTheChecksumWasGood()
        {
            byte[] payload = { 1, 2, 3, 4, 5 };
            // Two LPC frames back to back: command 'U' with a good checksum and 'B' with a bad
            // one.
            List<recievedPacket> packets = Decode(LpcReply((byte)'U', payload, true), LpcReply((byte)'B', payload, false));
            Assert.Equal(2, packets.Count);
            Assert.Equal((byte)'U', packets[0].commandID);
            Assert.True(packets[0].ACK && packets[0].hadChecksum);
            Assert.Equal(payload, packets[0].payload);
            Assert.False(packets[1].hadChecksum);
            Assert.Equal(7, packets[1].payload.Length);     // the bad checksum stays in the payload
        }

        [Fact]
        public void StmRepliesWithABadChecksumAreDropped()
        {
            // Two STM frames with the same command: the first carries a bad checksum, the second a
            // good one.
            List<recievedPacket> packets = Decode(StmReply(0x17, new byte[] { 1, 0, 8, 0, 3, 0 }, false), StmReply(0x17, new byte[] { 1, 0, 9, 0, 4, 0 }, true));
            Assert.Single(packets);
            Assert.Equal(recievedPacket.packetType.STMPacket, packets[0].sender);
            Assert.Equal(0x17, packets[0].commandID);
            Assert.Equal(new byte[] { 1, 0, 9, 0, 4, 0 }, packets[0].payload);
        }

        [Fact]
        public void RangeReplyBecomesARemoteRangeResult()
        {
            using (MainForm form = NewForm())
            {
                BeaconDebugComs coms = Get<BeaconDebugComs>(form, "BeaconComs");
                // A packet with a different command comes before the range reply; the test expects
                // the range reply to be returned all the same.
                Set(coms, "packetsIn", new List<recievedPacket> { new recievedPacket { sender = recievedPacket.packetType.LPCPacket, commandID = 67 }, RangeReply(3, 5, 987, 12.25f) });
                // Reflection writes the out parameter back into args[0].
                object[] args = { null };
                Assert.True((bool)typeof(MainForm).GetMethod("checkSerialForData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, args));
                remoteRangeResultStruct result = (remoteRangeResultStruct)args[0];
                // Boxed Equals also compares types, so from and to must come back as uint, count
                // as int and range as float.
                Assert.Equal(new object[] { 3u, 5u, 987, 12.25f }, new object[] { result.from, result.to, result.count, result.range });
            }
        }

        [Fact]
        public void ConnectAndMeasureAddsARangeForEachPairAndCalculatesTheDelays()
        {
            using (MainForm form = LoadSite("site.json"))
            {
                // Skips the header line and the lines whose second field is "x", keys each range
                // by "from,to", and parses the dot decimal with invariant culture.
                Dictionary<string, float> ranges = File.ReadAllLines(DataFile("ranges.txt")).Skip(1).Select(l => l.Split(','))
                    .Where(f => f[1] != "x").ToDictionary(f => f[0] + "," + f[1], f => float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture));
                List<recievedPacket> replies = new List<recievedPacket>();
                // Seven IDs give 21 pairs: 15 between beacons and 6 with rover 250.
                uint[] ids = { 1, 2, 3, 4, 5, 6, 250 };
                for (int i = 0; i < ids.Length; i++)
                {
                    for (int j = i + 1; j < ids.Length; j++)
                    {   // the rover does not answer: no pings came back
                        float range;
                        ranges.TryGetValue(ids[i] + "," + ids[j], out range);
                        // Pairs with the rover get count 0; a pair not found in the file gets
                        // range 0, the value TryGetValue leaves.
                        replies.Add(RangeReply(ids[i], ids[j], (short)(ids[j] == 250 ? 0 : 1000), range));
                    }
                }
                Set(Get<BeaconDebugComs>(form, "BeaconComs"), "packetsIn", replies);

                Call(form, "measureBeaconRanges", false);
                // The 15 beacon pairs become rows; the 6 rover pairs with no pings add none.
                Assert.Equal(15, Get<DataGridView>(form, "RangesDataTable").Rows.Count);
                Assert.Equal(100, Get<ProgressBar>(form, "remoteRangeProgress").Value);
                for (uint i = 1; i <= 6; i++)
                {
                    // The delays are checked to three decimals.
                    Assert.Equal(SiteAndRangesTests.TrueDelays[i - 1], Beacon(form, i).delay, 3);
                }
            }
        }

        [Fact]
        public void RefreshListsTheSerialPorts()
        {
            using (MainForm form = NewForm())
            {
                // The combo box is emptied first, so the refresh has to fill it again.
                Get<ComboBox>(form, "BeaconComSelect").Items.Clear();
                Call(form, "PortRefreshButton_Click_1", form, EventArgs.Empty);
                // Both the combo items and basicCOMPorts must equal the system's port list at that
                // moment; they are empty on a machine with no ports.
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames(), Get<ComboBox>(form, "BeaconComSelect").Items.Cast<string>());
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames(), Get<string[]>(form, "basicCOMPorts"));
            }
        }
    }
}
