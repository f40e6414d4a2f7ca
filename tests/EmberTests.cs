/*
 * Checks S101 framing and Glow decoding against fixed byte sequences written in hex: the framing
 * of outgoing frames, joining one message split over two frames, refusing a bad checksum, and
 * decoding an invocation result.
 */
using atfemberlib;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace atftestservice.Tests
{
    // Known bytes, as node-emberplus sends and reads them.
    public class EmberTests
    {
        /// <summary>
        /// An encoded answer that must decode to the two parameters gain and name; the multi-packet
        /// test splits it after its fortieth byte.
        /// </summary>
        private const string DirectoryAnswer = "60556b53a0246922a0050d03000000a1193117a0060c046761696ea203020100a503020103ad03020101"
            + "a02b6929a0050d03000001a120311ea0060c046e616d65a20a0c086d61696e206d6978a503020103ad03020103";

        [Fact]
        public void framesAreEscapedAndChecksummed()
        {
            Assert.Equal(bytes("fe000e010194e4ff"), S101.frame(S101.keepAliveRequest));
            Assert.Equal(bytes("fe000e0001c001021f0260106b0ea00c620aa003020120a1030201fddf948fff"), S101.emberFrame(bytes("60106b0ea00c620aa003020120a1030201ff")));
        }

        [Fact]
        public void aMessageInSeveralPacketsIsJoinedAndDecoded()
        {
            byte[] payload = bytes(DirectoryAnswer);
            // The two frame headers differ in one byte and the payload is cut after 40 bytes, so
            // readEmberMessage must join both frames before Glow.decode sees the whole answer.
            byte[] first = S101.frame(bytes("000e00018001021f02").Concat(payload.Take(40)).ToArray());
            byte[] last = S101.frame(bytes("000e00014001021f02").Concat(payload.Skip(40)).ToArray());
            byte[] message = S101.readEmberMessage(new MemoryStream(first.Concat(last).ToArray()));

            FunctionCallResult invocationResult;
            var elements = Glow.decode(message, out invocationResult);
            Assert.Null(invocationResult);
            Assert.Equal(new[] { "gain", "name" }, elements.Select(element => element.Identifier));
            Assert.Equal(new[] { 0, 0, 1 }, elements[1].Path);
            Assert.Equal(Glow.QualifiedParameter, elements[1].Type);
            Assert.Equal(new[] { "0", "main mix" }, elements.Select(element => element.Value));
            Assert.Equal(new[] { 1, 3 }, elements.Select(element => element.ParameterType));
        }

        [Fact]
        public void aFrameWithAWrongChecksumIsRefused()
        {
            byte[] frame = S101.frame(S101.keepAliveRequest);
            // Changing one byte inside the frame leaves the stored checksum wrong, so readFrame
            // must throw IOException instead of returning the frame.
            frame[4] = 0x02;
            Assert.Throws<IOException>(() => S101.readFrame(new MemoryStream(frame)));
        }

        [Fact]
        public void anInvocationResultGivesSuccessAndValue()
        {
            FunctionCallResult result;
            // An answer holding only an invocation result gives no elements; the result arrives
            // through the out parameter, with its value as text.
            Assert.Empty(Glow.decode(bytes("60157713a003020101a1030101ffa2073005a003020101"), out result));
            Assert.True(result.Success);
            Assert.Equal("1", result.Response);
        }

        private static byte[] bytes(string hex)
        {
            return Convert.FromHexString(hex);
        }
    }
}
