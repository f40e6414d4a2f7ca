/*
 * Wraps Ember+ messages in S101 frames and unwraps them from a stream. A frame is BOF, then the
 * message and its inverted CRC with escaping applied, then EOF; readFrame reverses this and checks
 * the CRC. readEmberMessage sits above it: it answers keep-alive requests on the same stream,
 * ignores messages that are not EmBER, and joins packet payloads by their first, last and empty
 * flags.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace atfemberlib
{
    /// <summary>
    /// S101 framing of Ember+ messages on a TCP stream.
    /// </summary>
    public static class S101
    {
        private const byte BOF = 0xFE;
        private const byte EOF = 0xFF;
        private const byte CE = 0xFD;
        private const byte XOR = 0x20;
        /// <summary>
        /// Every byte from this value up, BOF, EOF and CE included, is escaped in the frame body.
        /// </summary>
        private const byte INV = 0xF8;
        /// <summary>
        /// Flag bits of the header byte at message index 4.
        /// </summary>
        private const byte FLAG_FIRST = 0x80;
        private const byte FLAG_LAST = 0x40;
        private const byte FLAG_EMPTY = 0x20;

        // slot, message type Ember, command EmBER, version, flags single packet, dtd Glow, 2 app bytes, Glow 2.31
        private static readonly byte[] emberHeader = { 0x00, 0x0E, 0x00, 0x01, 0xC0, 0x01, 0x02, 0x1F, 0x02 };
        /// <summary>
        /// Keep-alive request and response differ only in the command byte at index 2 and are
        /// compared after unframing.
        /// </summary>
        public static readonly byte[] keepAliveRequest = { 0x00, 0x0E, 0x01, 0x01 };
        public static readonly byte[] keepAliveResponse = { 0x00, 0x0E, 0x02, 0x01 };

        public static ushort crc(byte[] data)
        {
            // Bitwise CRC-16 starting at 0xFFFF: it shifts right and XORs in the constant whenever
            // the bit shifted out is 1.
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1);
                }
            }
            return crc;
        }

        public static byte[] frame(byte[] message)
        {
            // The complement of the CRC goes in low byte first, which lets readFrame check the
            // whole body against one fixed residue.
            ushort checksum = (ushort)~crc(message);
            List<byte> frame = new List<byte> { BOF };
            foreach (byte b in message.Concat(new byte[] { (byte)checksum, (byte)(checksum >> 8) }))
            {
                // For example, 0xFE in the body becomes 0xFD 0xDE.
                if (b >= INV)
                {
                    frame.Add(CE);
                    frame.Add((byte)(b ^ XOR));
                }
                else
                {
                    frame.Add(b);
                }
            }
            frame.Add(EOF);
            return frame.ToArray();
        }

        public static byte[] emberFrame(byte[] payload)
        {
            // Prepends the single-packet header, so each frame sent carries one whole payload.
            return frame(emberHeader.Concat(payload).ToArray());
        }

        /// <summary>
        /// Reads one frame and gives its unescaped message without the CRC.
        /// </summary>
        public static byte[] readFrame(Stream stream)
        {
            // Bytes before BOF are skipped.
            int b;
            do
            {
                b = readByte(stream);
            } while (b != BOF);
            List<byte> message = new List<byte>();
            bool escaped = false;
            while ((b = readByte(stream)) != EOF)
            {
                // CE marks the next byte as escaped; XORing it with 0x20 restores it.
                if (b == CE)
                {
                    escaped = true;
                    continue;
                }
                message.Add((byte)(escaped ? b ^ XOR : b));
                escaped = false;
            }
            // the CRC over the message and its inverted CRC leaves this residue
            if (message.Count < 2 || crc(message.ToArray()) != 0xF0B8)
            {
                throw new IOException("Received an S101 frame with an invalid CRC.");
            }
            return message.Take(message.Count - 2).ToArray();
        }

        /// <summary>
        /// Reads frames until a whole Glow payload has come, joining multi-packet messages and answering keep-alive requests.
        /// </summary>
        public static byte[] readEmberMessage(Stream stream)
        {
            List<byte> payload = new List<byte>();
            while (true)
            {
                byte[] message = readFrame(stream);
                // Keep-alive requests are answered at once and never returned, so the device gets
                // its reply even in the middle of an exchange.
                if (message.SequenceEqual(keepAliveRequest))
                {
                    byte[] answer = frame(keepAliveResponse);
                    stream.Write(answer, 0, answer.Length);
                    stream.Flush();
                    continue;
                }
                // Frames too short for the header, or whose command byte is not EmBER, are
                // ignored.
                if (message.Length < 7 || message[2] != 0x00)
                {
                    continue;
                }
                byte flags = message[4];
                if ((flags & FLAG_FIRST) != 0)
                {
                    // A first packet starts a new payload and drops anything left from an
                    // unfinished earlier one.
                    payload.Clear();
                }
                if ((flags & FLAG_EMPTY) == 0)
                {
                    // Payload starts after the 7 fixed header bytes plus the app bytes counted at
                    // index 6; for emberHeader that is 7 + 2 = 9 bytes.
                    payload.AddRange(message.Skip(7 + message[6]));
                }
                if ((flags & FLAG_LAST) != 0)
                {
                    return payload.ToArray();
                }
            }
        }

        private static int readByte(Stream stream)
        {
            int b = stream.ReadByte();
            // End of stream means the device closed the socket; the IOException lets exchange stop
            // waiting.
            if (b < 0)
            {
                throw new IOException("The device closed the connection.");
            }
            return b;
        }
    }
}
