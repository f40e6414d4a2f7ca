/*
 * Talks to one Ember+ device over TCP, keeping a local copy of its tree and a current node that
 * name lookups start from. Connecting fetches the root's directory. getNodeByName moves into a
 * child and refreshes its directory, while getRootNode moves back without asking the device. Every
 * request goes through exchange, which frames the Glow bytes with S101, writes them and reads
 * messages until one matches a predicate for the expected answer. Calls need a successful connect
 * first; otherwise the lookups or exchange throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;

namespace atfemberlib
{
    /// <summary>
    /// Consumer side of Ember+: S101 frames carrying Glow over TCP.
    /// </summary>
    public class DeviceAccess : IDeviceAccess
    {
        /// <summary>
        /// One limit used three ways: for the connect attempt, as the socket's read timeout, and as
        /// the overall wait in exchange.
        /// </summary>
        private static readonly TimeSpan timeout = TimeSpan.FromSeconds(5);
        private TcpClient client;
        private Stream stream;
        private ElementDTO rootNode;
        private ElementDTO currentNode;
        /// <summary>
        /// Incremented before each invoke, so the first invocation sent uses id 1.
        /// </summary>
        private int invocationId;

        public bool connectToDevice(String ip, int port)
        {
            // Drops any earlier connection, so connecting again replaces the old socket.
            disconnectFromDevice();
            try
            {
                client = new TcpClient();
                // A connect still unfinished after the timeout counts as failure; a refused
                // connection surfaces as an exception from Wait and is caught below.
                if (!client.ConnectAsync(ip, port).Wait(timeout))
                {
                    disconnectFromDevice();
                    return false;
                }
                // With this set, a blocking socket read gives up after the timeout with an
                // IOException.
                client.ReceiveTimeout = (int)timeout.TotalMilliseconds;
                stream = new BufferedStream(client.GetStream());
                rootNode = new ElementDTO();
                rootNode.Identifier = "";
                rootNode.Type = Glow.QualifiedNode;
                // The root has an empty path, so Glow writes its GetDirectory command on its own.
                // A device that does not answer makes connect return false.
                rootNode.Children = getDirectory(rootNode);
                currentNode = rootNode;
                return true;
            }
            catch (Exception)
            {
                disconnectFromDevice();
                return false;
            }
        }

        /// <summary>
        /// Only the socket is dropped. The cached tree and current node stay, but any further
        /// request throws because stream is null.
        /// </summary>
        public void disconnectFromDevice()
        {
            if (client != null)
            {
                client.Close();
            }
            client = null;
            stream = null;
        }

        public ElementDTO getRootNode()
        {
            currentNode = rootNode;
            return rootNode;
        }

        public ElementDTO getNodeByName(String name)
        {
            ElementDTO node = getChild(name);
            // Only nodes get a fresh directory. A parameter or function still becomes current,
            // with an empty child list, so later name lookups from it throw.
            if (node.Type == Glow.QualifiedNode)
            {
                node.Children = getDirectory(node);
            }
            currentNode = node;
            return node;
        }

        public String getParameterValueByName(String name)
        {
            ElementDTO parameter = getChild(name);
            // Waits for a message holding an element with the parameter's path and returns its
            // value as text; that value is null for types that readValue does not decode.
            return exchange(Glow.getDirectory(parameter), isElement(parameter), out _).Find(isElement(parameter)).Value;
        }

        public Boolean setParameterValueByName(String name, String value)
        {
            ElementDTO parameter = getChild(name);
            byte[] request = Glow.setValue(parameter, value);
            // the value as the device gives it back: the request's own value, decoded
            String sent = Glow.decode(request, out _)[0].Value;
            // For example, setting an integer parameter to 007 sends 7 and succeeds only if the
            // device then reports 7.
            return exchange(request, isElement(parameter), out _).Find(isElement(parameter)).Value == sent;
        }

        public FunctionCallResult callEmberFunctionByName(String name)
        {
            ElementDTO function = getChild(name);
            FunctionCallResult result;
            // A null predicate makes exchange wait for an InvocationResult instead of an element.
            exchange(Glow.invoke(function, ++invocationId), null, out result);
            return result;
        }

        private ElementDTO getChild(String name)
        {
            // Matching ignores case. With no current node, or no such child, this throws.
            ElementDTO child = currentNode == null ? null : currentNode.Children.Find(element => String.Equals(element.Identifier, name, StringComparison.OrdinalIgnoreCase));
            if (child == null)
            {
                throw new Exception("Element '" + name + "' not found on the device.");
            }
            return child;
        }

        private List<ElementDTO> getDirectory(ElementDTO node)
        {
            // An element lies under node when its path starts with node's path; with the root's
            // empty path, every element matches.
            Predicate<ElementDTO> inNode = element => element.Path.Take(node.Path.Length).SequenceEqual(node.Path);
            List<ElementDTO> elements = exchange(Glow.getDirectory(node), inNode, out _);
            // Keeps direct children only: for node path [1,2], [1,2,5] is kept, while [1,2,5,3]
            // and [1] are dropped.
            return elements.FindAll(element => inNode(element) && element.Path.Length == node.Path.Length + 1);
        }

        private static Predicate<ElementDTO> isElement(ElementDTO element)
        {
            return other => other.Path.SequenceEqual(element.Path);
        }

        /// <summary>
        /// Sends a request and reads the device's messages until the answer: a message holding an element that
        /// isAnswer accepts, or, when isAnswer is null, an InvocationResult.
        /// </summary>
        private List<ElementDTO> exchange(byte[] request, Predicate<ElementDTO> isAnswer, out FunctionCallResult invocationResult)
        {
            if (stream == null)
            {
                throw new Exception("Not connected to a device");
            }
            // An IOException from a read timeout, a closed connection or a bad CRC ends the wait
            // early and is reported as the same not-answered error.
            try
            {
                byte[] frame = S101.emberFrame(request);
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
                Stopwatch watch = Stopwatch.StartNew();
                // Messages that fail the predicate are read and dropped. The clock is checked only
                // between messages, while each read is bounded by the socket timeout.
                while (watch.Elapsed < timeout)
                {
                    List<ElementDTO> elements = Glow.decode(S101.readEmberMessage(stream), out invocationResult);
                    if (isAnswer == null ? invocationResult != null : elements.Exists(isAnswer))
                    {
                        return elements;
                    }
                }
            }
            catch (IOException)
            {
            }
            throw new Exception("The device did not answer within " + timeout.TotalSeconds + " s.");
        }
    }
}
