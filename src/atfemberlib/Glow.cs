/*
 * Builds Glow requests in BER with System.Formats.Asn1 and decodes device messages into flat lists
 * of ElementDTO. Every request is a Root wrapping a RootElementCollection, which request fills
 * through a callback. command supplies the GetDirectory and Invoke commands, and setValue supplies
 * a parameter's new value. Decoding walks element collections recursively: it turns relative OID
 * or single-number paths into whole paths, reads identifiers and parameter values and types, and
 * collects InvocationResult success and values. Values are read only as integer, boolean or UTF8
 * string.
 */
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Linq;

namespace atfemberlib
{
    /// <summary>
    /// BER encoding of the Glow requests that DeviceAccess sends, and decoding of the device's answers.
    /// </summary>
    public static class Glow
    {
        /// <summary>
        /// Application tags of the qualified element forms, which carry a whole path; decoding maps
        /// the plain Parameter, Node and Function tags onto these.
        /// </summary>
        public const int QualifiedParameter = 9;
        public const int QualifiedNode = 10;
        public const int QualifiedFunction = 20;
        /// <summary>
        /// Application tag numbers of the other Glow types used here, followed by the Glow command
        /// numbers and parameter type numbers.
        /// </summary>
        private const int Root = 0;
        private const int Parameter = 1;
        private const int Command = 2;
        private const int Node = 3;
        private const int ElementCollection = 4;
        private const int RootElementCollection = 11;
        private const int Function = 19;
        private const int Invocation = 22;
        private const int InvocationResult = 23;
        private const int GetDirectory = 32;
        private const int Invoke = 33;
        private const int IntegerType = 1;
        private const int StringType = 3;
        private const int BooleanType = 4;
        /// <summary>
        /// Lets readPath tell a qualified element's whole path from a plain element's single
        /// number.
        /// </summary>
        private static readonly Asn1Tag RelativeOid = new Asn1Tag(UniversalTagNumber.RelativeObjectIdentifier);

        public static byte[] getDirectory(ElementDTO element)
        {
            // GetDirectory carries no invocation, so the id passed here is never written.
            return command(element, GetDirectory, 0);
        }

        public static byte[] invoke(ElementDTO function, int invocationId)
        {
            return command(function, Invoke, invocationId);
        }

        public static byte[] setValue(ElementDTO parameter, String value)
        {
            return request(parameter, false, writer =>
            {
                // Contents [1] are written as a set holding only the value field [2], right after
                // the path that request writes.
                using (writer.PushSequence(context(1)))
                using (writer.PushSetOf())
                using (writer.PushSequence(context(2)))
                {
                    // The encoding follows the cached ParameterType. long.Parse and bool.Parse
                    // throw FormatException on text they cannot read, and every other type, real
                    // included, is sent as a UTF8 string.
                    if (parameter.ParameterType == IntegerType)
                    {
                        writer.WriteInteger(long.Parse(value));
                    }
                    else if (parameter.ParameterType == BooleanType)
                    {
                        writer.WriteBoolean(bool.Parse(value));
                    }
                    else
                    {
                        writer.WriteCharacterString(UniversalTagNumber.UTF8String, value);
                    }
                }
            });
        }

        /// <summary>
        /// The nodes, parameters and functions of a message, nested ones included, each with its whole path;
        /// invocationResult is set when the message is an InvocationResult.
        /// </summary>
        public static List<ElementDTO> decode(byte[] payload, out FunctionCallResult invocationResult)
        {
            List<ElementDTO> elements = new List<ElementDTO>();
            invocationResult = null;
            // The message must be a Root sequence, or AsnReader throws; parts inside it other than
            // the two handled below are read and skipped.
            AsnReader root = new AsnReader(payload, AsnEncodingRules.BER).ReadSequence(application(Root));
            while (root.HasData)
            {
                Asn1Tag tag = root.PeekTag();
                AsnReader content = root.ReadSequence(tag);
                if (tag == application(RootElementCollection))
                {
                    // Top-level elements have an empty parent path, so a plain element's number
                    // becomes a path of length one.
                    readCollection(content, new int[0], elements);
                }
                else if (tag == application(InvocationResult))
                {
                    // If a message carries several results, the last one is kept.
                    invocationResult = readInvocationResult(content);
                }
            }
            return elements;
        }

        private static byte[] command(ElementDTO element, int number, int invocationId)
        {
            return request(element, true, writer =>
            {
                // The Command sequence holds the command number in [0]; for Invoke, [2] holds an
                // Invocation with the id in [0].
                using (writer.PushSequence(application(Command)))
                {
                    using (writer.PushSequence(context(0)))
                    {
                        writer.WriteInteger(number);
                    }
                    if (number == Invoke)
                    {
                        using (writer.PushSequence(context(2)))
                        using (writer.PushSequence(application(Invocation)))
                        {
                            using (writer.PushSequence(context(0)))
                            {
                                writer.WriteInteger(invocationId);
                            }
                            // Arguments [1] are written as an empty sequence, so functions are
                            // invoked without arguments.
                            using (writer.PushSequence(context(1)))
                            using (writer.PushSequence())
                            {
                            }
                        }
                    }
                }
            });
        }

        // Root { RootElementCollection { [0] ... } }: a command on the root stands there alone, else in the
        // qualified element, after its path, as its only child or as the rest of its fields.
        private static byte[] request(ElementDTO element, bool asChild, Action<AsnWriter> write)
        {
            AsnWriter writer = new AsnWriter(AsnEncodingRules.BER);
            using (writer.PushSequence(application(Root)))
            using (writer.PushSequence(application(RootElementCollection)))
            using (writer.PushSequence(context(0)))
            {
                // The root has no qualified form, so a command on it is written directly into the
                // collection's [0] slot.
                if (element.Path.Length == 0)
                {
                    write(writer);
                }
                else
                {
                    // Uses the element's own Type as its tag, so the element passed must carry a
                    // qualified tag.
                    using (writer.PushSequence(application(element.Type)))
                    {
                        writePath(writer, element.Path);
                        // Commands go inside the element's children [2] as an ElementCollection
                        // item; setValue's contents field follows the path directly.
                        if (asChild)
                        {
                            using (writer.PushSequence(context(2)))
                            using (writer.PushSequence(application(ElementCollection)))
                            using (writer.PushSequence(context(0)))
                            {
                                write(writer);
                            }
                        }
                        else
                        {
                            write(writer);
                        }
                    }
                }
            }
            return writer.Encode();
        }

        private static void writePath(AsnWriter writer, int[] path)
        {
            List<byte> content = new List<byte>();
            foreach (int number in path)
            {
                int start = content.Count;
                // Base-128 digits, with the high bit marking that more follow. The low 7 bits go
                // last and higher groups are inserted before them, so 300 gives 0x82 0x2C.
                content.Insert(start, (byte)(number & 0x7F));
                for (int rest = number >> 7; rest > 0; rest >>= 7)
                {
                    content.Insert(start, (byte)(0x80 | (rest & 0x7F)));
                }
            }
            using (writer.PushSequence(context(0)))
            {
                // Writes a whole primitive element by hand inside context [0]: tag byte 13, the
                // relative OID tag that readPath checks for, then a one-byte length and the
                // content.
                writer.WriteEncodedValue(new byte[] { 13, (byte)content.Count }.Concat(content).ToArray());
            }
        }

        private static int[] readPath(AsnReader field, int[] parentPath)
        {
            // Plain elements carry only their own number, which is appended to the parent's path;
            // qualified ones carry the whole path as a relative OID.
            if (field.PeekTag() != RelativeOid)
            {
                return parentPath.Append((int)field.ReadInteger()).ToArray();
            }
            ReadOnlyMemory<byte> encoded = field.ReadEncodedValue();
            // The encoded value includes its tag and length; this finds where the content bytes
            // start and how many there are.
            AsnDecoder.ReadEncodedValue(encoded.Span, AsnEncodingRules.BER, out int offset, out int length, out _);
            List<int> path = new List<int>();
            int number = 0;
            foreach (byte b in encoded.Span.Slice(offset, length))
            {
                // Reverses writePath. 0x82 sets number to 2 and continues, then 0x2C gives
                // 2*128+44 = 300, which closes the number because its high bit is clear.
                number = (number << 7) | (b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    path.Add(number);
                    number = 0;
                }
            }
            return path.ToArray();
        }

        private static void readCollection(AsnReader collection, int[] parentPath, List<ElementDTO> elements)
        {
            while (collection.HasData)
            {
                // Each item is one element inside a context [0] wrapper.
                AsnReader item = collection.ReadSequence(context(0));
                Asn1Tag tag = item.PeekTag();
                AsnReader fields = item.ReadSequence(tag);
                ElementDTO element = new ElementDTO();
                // Plain tags become qualified constants. Any other tag keeps its raw number, which
                // the check below rejects unless it is already a qualified tag.
                element.Type = tag == application(Parameter) ? QualifiedParameter : tag == application(Node) ? QualifiedNode : tag == application(Function) ? QualifiedFunction : tag.TagValue;
                // Items whose tags are unknown or not of application class are skipped. Their
                // content has already been consumed, so reading goes on with the next item.
                if (tag.TagClass != TagClass.Application || (element.Type != QualifiedParameter && element.Type != QualifiedNode && element.Type != QualifiedFunction))
                {
                    continue;
                }
                while (fields.HasData)
                {
                    Asn1Tag fieldTag = fields.PeekTag();
                    AsnReader field = fields.ReadSequence(fieldTag);
                    if (fieldTag.TagValue == 0)
                    {
                        element.Path = readPath(field, parentPath);
                    }
                    else if (fieldTag.TagValue == 1)
                    {
                        readContents(field.ReadSetOf(true), element);
                    }
                    else if (fieldTag.TagValue == 2)
                    {
                        // Children take element.Path as their parent path, so this depends on
                        // field [0] coming before [2]. They enter the flat list ahead of their
                        // parent.
                        readCollection(field.ReadSequence(application(ElementCollection)), element.Path, elements);
                    }
                }
                elements.Add(element);
            }
        }

        private static void readContents(AsnReader contents, ElementDTO element)
        {
            while (contents.HasData)
            {
                Asn1Tag tag = contents.PeekTag();
                AsnReader field = contents.ReadSequence(tag);
                // [0] is the identifier for every element type. Value [2] and type [13] are read
                // only for parameters, and a [13] that comes later overrides the type taken from
                // the value.
                if (tag.TagValue == 0)
                {
                    element.Identifier = field.ReadCharacterString(UniversalTagNumber.UTF8String);
                }
                else if (element.Type == QualifiedParameter && tag.TagValue == 2)
                {
                    element.Value = readValue(field, out int type);
                    element.ParameterType = type;
                }
                else if (element.Type == QualifiedParameter && tag.TagValue == 13)
                {
                    element.ParameterType = (int)field.ReadInteger();
                }
            }
        }

        private static FunctionCallResult readInvocationResult(AsnReader fields)
        {
            FunctionCallResult result = new FunctionCallResult();
            // Success stays true when the result has no [1] field.
            result.Success = true;
            List<String> values = new List<String>();
            while (fields.HasData)
            {
                Asn1Tag tag = fields.PeekTag();
                AsnReader field = fields.ReadSequence(tag);
                if (tag.TagValue == 1)
                {
                    result.Success = field.ReadBoolean();
                }
                else if (tag.TagValue == 2)
                {
                    AsnReader sequence = field.ReadSequence();
                    while (sequence.HasData)
                    {
                        // Each value is wrapped in [0]. A value of a type that is not read comes
                        // back null, and String.Join makes it an empty entry, so 5, a REAL and
                        // "ok" give 5,,ok.
                        values.Add(readValue(sequence.ReadSequence(context(0)), out _));
                    }
                }
            }
            result.Response = String.Join(",", values);
            return result;
        }

        // A value as text (REAL and other types are not read: null), with its Glow parameter type.
        private static String readValue(AsnReader field, out int type)
        {
            Asn1Tag tag = field.PeekTag();
            // Type stays 0 when the value is none of the three read here.
            type = 0;
            if (tag == Asn1Tag.Integer)
            {
                type = IntegerType;
                return field.ReadInteger().ToString();
            }
            if (tag == Asn1Tag.Boolean)
            {
                type = BooleanType;
                return field.ReadBoolean() ? "true" : "false";
            }
            if (tag == new Asn1Tag(UniversalTagNumber.UTF8String))
            {
                type = StringType;
                return field.ReadCharacterString(UniversalTagNumber.UTF8String);
            }
            return null;
        }

        private static Asn1Tag application(int number)
        {
            // Constructed tags, matching the sequences that wrap every Glow field.
            return new Asn1Tag(TagClass.Application, number, true);
        }

        private static Asn1Tag context(int number)
        {
            return new Asn1Tag(TagClass.ContextSpecific, number, true);
        }
    }
}
