// Stand-in for Mirror's serialization: writer, reader, the Write*/Read* calls and the message structs the game's generated code uses.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// Generic Write&lt;T&gt; and Read&lt;T&gt; look up the static delegate for T in
    /// Writer&lt;T&gt; or Reader&lt;T&gt;, and the extension methods write or read fixed
    /// little-endian layouts, so a reader must take fields in the same order and widths that the
    /// matching writer produced.
    /// </summary>
    public static class Writer<T> { public static Action<NetworkWriter, T> write; }
    public static class Reader<T> { public static Func<NetworkReader, T> read; }

    public class NetworkWriter
    {
        byte[] buffer = new byte[1500];
        public int Position;

        public byte[] ToArray()
        {
            byte[] data = new byte[Position];
            Array.Copy(buffer, data, Position);
            return data;
        }

        internal Span<byte> Take(int count)
        {
            if (Position + count > buffer.Length)
                Array.Resize(ref buffer, Math.Max(Position + count, buffer.Length * 2));
            Span<byte> span = new Span<byte>(buffer, Position, count);
            Position += count;
            return span;
        }
        public void WriteBytes(byte[] data, int offset, int count) => new ReadOnlySpan<byte>(data, offset, count).CopyTo(Take(count));

        /// <summary>
        /// A type with no registered writer throws InvalidOperationException here, whereas Mirror
        /// logs an error and writes nothing, leaving the writer's position unchanged.
        /// </summary>
        public void Write<T>(T value)
        {
            Action<NetworkWriter, T> write = Writer<T>.write;
            if (write == null) throw new InvalidOperationException($"No writer found for {typeof(T)}");
            write(this, value);
        }
    }

    public class NetworkReader
    {
        readonly ArraySegment<byte> buffer;
        public int Position;

        public NetworkReader(byte[] bytes) : this(new ArraySegment<byte>(bytes)) { }
        public NetworkReader(ArraySegment<byte> segment) { buffer = segment; }
        public int Remaining => buffer.Count - Position;

        public ArraySegment<byte> ReadBytesSegment(int count)
        {
            if (count < 0 || count > Remaining)
                throw new EndOfStreamException($"ReadBytesSegment can't read {count} bytes with only {Remaining} remaining");
            ArraySegment<byte> result = buffer.Slice(Position, count);
            Position += count;
            return result;
        }
        internal ReadOnlySpan<byte> Take(int count) => ReadBytesSegment(count).AsSpan();

        /// <summary>
        /// A type with no registered reader throws InvalidOperationException here, whereas Mirror
        /// logs an error and returns default(T) without consuming any bytes.
        /// </summary>
        public T Read<T>()
        {
            Func<NetworkReader, T> read = Reader<T>.read;
            if (read == null) throw new InvalidOperationException($"No reader found for {typeof(T)}");
            return read(this);
        }
    }

    public static class NetworkWriterExtensions
    {
        public const int MaxStringLength = ushort.MaxValue - 1;

        public static void WriteByte(this NetworkWriter writer, byte value) => writer.Take(1)[0] = value;
        public static void WriteSByte(this NetworkWriter writer, sbyte value) => writer.WriteByte((byte)value);
        public static void WriteChar(this NetworkWriter writer, char value) => writer.WriteUShort(value);
        public static void WriteBool(this NetworkWriter writer, bool value) => writer.WriteByte((byte)(value ? 1 : 0));
        public static void WriteShort(this NetworkWriter writer, short value) => BinaryPrimitives.WriteInt16LittleEndian(writer.Take(2), value);
        public static void WriteUShort(this NetworkWriter writer, ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(writer.Take(2), value);
        public static void WriteInt(this NetworkWriter writer, int value) => BinaryPrimitives.WriteInt32LittleEndian(writer.Take(4), value);
        public static void WriteUInt(this NetworkWriter writer, uint value) => BinaryPrimitives.WriteUInt32LittleEndian(writer.Take(4), value);
        public static void WriteLong(this NetworkWriter writer, long value) => BinaryPrimitives.WriteInt64LittleEndian(writer.Take(8), value);
        public static void WriteULong(this NetworkWriter writer, ulong value) => BinaryPrimitives.WriteUInt64LittleEndian(writer.Take(8), value);
        public static void WriteFloat(this NetworkWriter writer, float value) => BinaryPrimitives.WriteSingleLittleEndian(writer.Take(4), value);
        public static void WriteDouble(this NetworkWriter writer, double value) => BinaryPrimitives.WriteDoubleLittleEndian(writer.Take(8), value);
        public static void WriteDecimal(this NetworkWriter writer, decimal value)
        {
            foreach (int part in decimal.GetBits(value)) writer.WriteInt(part);
        }

        // Length + 1 as a ushort (0 = null), then the UTF8 bytes.
        public static void WriteString(this NetworkWriter writer, string value)
        {
            if (value == null) { writer.WriteUShort(0); return; }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length > MaxStringLength)
                throw new IndexOutOfRangeException($"NetworkWriter.WriteString - Value too long: {bytes.Length} bytes. Limit: {MaxStringLength} bytes");
            writer.WriteUShort(checked((ushort)(bytes.Length + 1)));
            writer.WriteBytes(bytes, 0, bytes.Length);
        }

        // Count + 1 as a uint (0 = null), then the bytes.
        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] buffer, int offset, int count)
        {
            if (buffer == null) { writer.WriteUInt(0u); return; }
            writer.WriteUInt(checked((uint)count) + 1u);
            writer.WriteBytes(buffer, offset, count);
        }
        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] buffer) =>
            writer.WriteBytesAndSize(buffer, 0, buffer != null ? buffer.Length : 0);
        public static void WriteBytesAndSizeSegment(this NetworkWriter writer, ArraySegment<byte> buffer) =>
            writer.WriteBytesAndSize(buffer.Array, buffer.Offset, buffer.Count);

        public static void WriteVector2(this NetworkWriter writer, Vector2 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); }
        public static void WriteVector3(this NetworkWriter writer, Vector3 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); }
        public static void WriteVector4(this NetworkWriter writer, Vector4 value)
        {
            writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w);
        }
        public static void WriteVector2Int(this NetworkWriter writer, Vector2Int value) { writer.WriteInt(value.x); writer.WriteInt(value.y); }
        public static void WriteVector3Int(this NetworkWriter writer, Vector3Int value) { writer.WriteInt(value.x); writer.WriteInt(value.y); writer.WriteInt(value.z); }
        public static void WriteColor(this NetworkWriter writer, Color value)
        {
            writer.WriteFloat(value.r); writer.WriteFloat(value.g); writer.WriteFloat(value.b); writer.WriteFloat(value.a);
        }
        public static void WriteColor32(this NetworkWriter writer, Color32 value)
        {
            writer.WriteByte(value.r); writer.WriteByte(value.g); writer.WriteByte(value.b); writer.WriteByte(value.a);
        }
        public static void WriteQuaternion(this NetworkWriter writer, Quaternion value)
        {
            writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w);
        }
        public static void WriteRect(this NetworkWriter writer, Rect value)
        {
            writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.width); writer.WriteFloat(value.height);
        }
        public static void WritePlane(this NetworkWriter writer, Plane value) { writer.WriteVector3(value.normal); writer.WriteFloat(value.distance); }
        public static void WriteRay(this NetworkWriter writer, Ray value) { writer.WriteVector3(value.origin); writer.WriteVector3(value.direction); }
        public static void WriteMatrix4x4(this NetworkWriter writer, Matrix4x4 value)
        {
            writer.WriteFloat(value.m00); writer.WriteFloat(value.m10); writer.WriteFloat(value.m20); writer.WriteFloat(value.m30);
            writer.WriteFloat(value.m01); writer.WriteFloat(value.m11); writer.WriteFloat(value.m21); writer.WriteFloat(value.m31);
            writer.WriteFloat(value.m02); writer.WriteFloat(value.m12); writer.WriteFloat(value.m22); writer.WriteFloat(value.m32);
            writer.WriteFloat(value.m03); writer.WriteFloat(value.m13); writer.WriteFloat(value.m23); writer.WriteFloat(value.m33);
        }
        public static void WriteGuid(this NetworkWriter writer, Guid value) => value.TryWriteBytes(writer.Take(16));
        public static void WriteUri(this NetworkWriter writer, Uri uri) => writer.WriteString(uri?.OriginalString);

        // Nullable forms: a "has value" bool, then the value.
        static void WriteNullable<T>(NetworkWriter writer, T? value, Action<NetworkWriter, T> write) where T : struct
        {
            writer.WriteBool(value.HasValue);
            if (value.HasValue) write(writer, value.Value);
        }
        public static void WriteByteNullable(this NetworkWriter writer, byte? value) => WriteNullable(writer, value, WriteByte);
        public static void WriteSByteNullable(this NetworkWriter writer, sbyte? value) => WriteNullable(writer, value, WriteSByte);
        public static void WriteCharNullable(this NetworkWriter writer, char? value) => WriteNullable(writer, value, WriteChar);
        public static void WriteBoolNullable(this NetworkWriter writer, bool? value) => WriteNullable(writer, value, WriteBool);
        public static void WriteShortNullable(this NetworkWriter writer, short? value) => WriteNullable(writer, value, WriteShort);
        public static void WriteUShortNullable(this NetworkWriter writer, ushort? value) => WriteNullable(writer, value, WriteUShort);
        public static void WriteIntNullable(this NetworkWriter writer, int? value) => WriteNullable(writer, value, WriteInt);
        public static void WriteUIntNullable(this NetworkWriter writer, uint? value) => WriteNullable(writer, value, WriteUInt);
        public static void WriteLongNullable(this NetworkWriter writer, long? value) => WriteNullable(writer, value, WriteLong);
        public static void WriteULongNullable(this NetworkWriter writer, ulong? value) => WriteNullable(writer, value, WriteULong);
        public static void WriteFloatNullable(this NetworkWriter writer, float? value) => WriteNullable(writer, value, WriteFloat);
        public static void WriteDoubleNullable(this NetworkWriter writer, double? value) => WriteNullable(writer, value, WriteDouble);
        public static void WriteDecimalNullable(this NetworkWriter writer, decimal? value) => WriteNullable(writer, value, WriteDecimal);
        public static void WriteVector2Nullable(this NetworkWriter writer, Vector2? value) => WriteNullable(writer, value, WriteVector2);
        public static void WriteVector3Nullable(this NetworkWriter writer, Vector3? value) => WriteNullable(writer, value, WriteVector3);
        public static void WriteVector4Nullable(this NetworkWriter writer, Vector4? value) => WriteNullable(writer, value, WriteVector4);
        public static void WriteVector2IntNullable(this NetworkWriter writer, Vector2Int? value) => WriteNullable(writer, value, WriteVector2Int);
        public static void WriteVector3IntNullable(this NetworkWriter writer, Vector3Int? value) => WriteNullable(writer, value, WriteVector3Int);
        public static void WriteColorNullable(this NetworkWriter writer, Color? value) => WriteNullable(writer, value, WriteColor);
        public static void WriteColor32Nullable(this NetworkWriter writer, Color32? value) => WriteNullable(writer, value, WriteColor32);
        public static void WriteQuaternionNullable(this NetworkWriter writer, Quaternion? value) => WriteNullable(writer, value, WriteQuaternion);
        public static void WriteRectNullable(this NetworkWriter writer, Rect? value) => WriteNullable(writer, value, WriteRect);
        public static void WritePlaneNullable(this NetworkWriter writer, Plane? value) => WriteNullable(writer, value, WritePlane);
        public static void WriteRayNullable(this NetworkWriter writer, Ray? value) => WriteNullable(writer, value, WriteRay);
        public static void WriteMatrix4x4Nullable(this NetworkWriter writer, Matrix4x4? value) => WriteNullable(writer, value, WriteMatrix4x4);
        public static void WriteGuidNullable(this NetworkWriter writer, Guid? value) => WriteNullable(writer, value, WriteGuid);

        // Objects go by netId: 0 for null or not spawned.
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value) =>
            writer.WriteUInt(value == null ? 0u : value.netId);
        public static void WriteNetworkBehaviour(this NetworkWriter writer, NetworkBehaviour value)
        {
            if (value == null || value.netId == 0) { writer.WriteUInt(0u); return; }
            writer.WriteUInt(value.netId);
            writer.WriteByte(checked((byte)value.ComponentIndex));
        }
        public static void WriteTransform(this NetworkWriter writer, Transform value) =>
            writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());
        public static void WriteGameObject(this NetworkWriter writer, GameObject value) =>
            writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());

        // No asset table here: a Sprite or Texture2D goes by its name.
        public static void WriteTexture2D(this NetworkWriter writer, Texture2D value) => writer.WriteString(value == null ? null : value.name);
        public static void WriteSprite(this NetworkWriter writer, Sprite value) => writer.WriteString(value == null ? null : value.name);

        // Count as an int (-1 = null), then the elements through Writer<T>.
        public static void WriteList<T>(this NetworkWriter writer, List<T> list)
        {
            if (list == null) { writer.WriteInt(-1); return; }
            writer.WriteInt(list.Count);
            foreach (T item in list) writer.Write(item);
        }
        public static void WriteArray<T>(this NetworkWriter writer, T[] array)
        {
            if (array == null) { writer.WriteInt(-1); return; }
            writer.WriteInt(array.Length);
            foreach (T item in array) writer.Write(item);
        }
    }

    public static class NetworkReaderExtensions
    {
        public static byte ReadByte(this NetworkReader reader) => reader.Take(1)[0];
        public static sbyte ReadSByte(this NetworkReader reader) => (sbyte)reader.ReadByte();
        public static char ReadChar(this NetworkReader reader) => (char)reader.ReadUShort();
        public static bool ReadBool(this NetworkReader reader) => reader.ReadByte() != 0;
        public static short ReadShort(this NetworkReader reader) => BinaryPrimitives.ReadInt16LittleEndian(reader.Take(2));
        public static ushort ReadUShort(this NetworkReader reader) => BinaryPrimitives.ReadUInt16LittleEndian(reader.Take(2));
        public static int ReadInt(this NetworkReader reader) => BinaryPrimitives.ReadInt32LittleEndian(reader.Take(4));
        public static uint ReadUInt(this NetworkReader reader) => BinaryPrimitives.ReadUInt32LittleEndian(reader.Take(4));
        public static long ReadLong(this NetworkReader reader) => BinaryPrimitives.ReadInt64LittleEndian(reader.Take(8));
        public static ulong ReadULong(this NetworkReader reader) => BinaryPrimitives.ReadUInt64LittleEndian(reader.Take(8));
        public static float ReadFloat(this NetworkReader reader) => BinaryPrimitives.ReadSingleLittleEndian(reader.Take(4));
        public static double ReadDouble(this NetworkReader reader) => BinaryPrimitives.ReadDoubleLittleEndian(reader.Take(8));
        public static decimal ReadDecimal(this NetworkReader reader) =>
            new decimal(new[] { reader.ReadInt(), reader.ReadInt(), reader.ReadInt(), reader.ReadInt() });

        public static string ReadString(this NetworkReader reader)
        {
            ushort size = reader.ReadUShort();
            if (size == 0) return null;
            return Encoding.UTF8.GetString(reader.Take(size - 1));
        }

        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            uint count = reader.ReadUInt();
            return count == 0 ? null : reader.Take(checked((int)(count - 1u))).ToArray();
        }
        public static ArraySegment<byte> ReadBytesAndSizeSegment(this NetworkReader reader)
        {
            uint count = reader.ReadUInt();
            return count == 0 ? default : reader.ReadBytesSegment(checked((int)(count - 1u)));
        }

        public static Vector2 ReadVector2(this NetworkReader reader) => new Vector2(reader.ReadFloat(), reader.ReadFloat());
        public static Vector3 ReadVector3(this NetworkReader reader) => new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector4 ReadVector4(this NetworkReader reader) =>
            new Vector4(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector2Int ReadVector2Int(this NetworkReader reader) => new Vector2Int(reader.ReadInt(), reader.ReadInt());
        public static Vector3Int ReadVector3Int(this NetworkReader reader) => new Vector3Int(reader.ReadInt(), reader.ReadInt(), reader.ReadInt());
        public static Color ReadColor(this NetworkReader reader) =>
            new Color(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Color32 ReadColor32(this NetworkReader reader) =>
            new Color32(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        public static Quaternion ReadQuaternion(this NetworkReader reader) =>
            new Quaternion(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Rect ReadRect(this NetworkReader reader) =>
            new Rect(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Plane ReadPlane(this NetworkReader reader) => new Plane(reader.ReadVector3(), reader.ReadFloat());
        public static Ray ReadRay(this NetworkReader reader) => new Ray(reader.ReadVector3(), reader.ReadVector3());
        public static Matrix4x4 ReadMatrix4x4(this NetworkReader reader) =>
            new Matrix4x4(reader.ReadVector4(), reader.ReadVector4(), reader.ReadVector4(), reader.ReadVector4());
        public static Guid ReadGuid(this NetworkReader reader) => new Guid(reader.Take(16));
        public static Uri ReadUri(this NetworkReader reader)
        {
            string uri = reader.ReadString();
            return string.IsNullOrWhiteSpace(uri) ? null : new Uri(uri, UriKind.RelativeOrAbsolute);
        }

        static T? ReadNullable<T>(NetworkReader reader, Func<NetworkReader, T> read) where T : struct =>
            reader.ReadBool() ? read(reader) : (T?)null;
        public static byte? ReadByteNullable(this NetworkReader reader) => ReadNullable(reader, ReadByte);
        public static sbyte? ReadSByteNullable(this NetworkReader reader) => ReadNullable(reader, ReadSByte);
        public static char? ReadCharNullable(this NetworkReader reader) => ReadNullable(reader, ReadChar);
        public static bool? ReadBoolNullable(this NetworkReader reader) => ReadNullable(reader, ReadBool);
        public static short? ReadShortNullable(this NetworkReader reader) => ReadNullable(reader, ReadShort);
        public static ushort? ReadUShortNullable(this NetworkReader reader) => ReadNullable(reader, ReadUShort);
        public static int? ReadIntNullable(this NetworkReader reader) => ReadNullable(reader, ReadInt);
        public static uint? ReadUIntNullable(this NetworkReader reader) => ReadNullable(reader, ReadUInt);
        public static long? ReadLongNullable(this NetworkReader reader) => ReadNullable(reader, ReadLong);
        public static ulong? ReadULongNullable(this NetworkReader reader) => ReadNullable(reader, ReadULong);
        public static float? ReadFloatNullable(this NetworkReader reader) => ReadNullable(reader, ReadFloat);
        public static double? ReadDoubleNullable(this NetworkReader reader) => ReadNullable(reader, ReadDouble);
        public static decimal? ReadDecimalNullable(this NetworkReader reader) => ReadNullable(reader, ReadDecimal);
        public static Vector2? ReadVector2Nullable(this NetworkReader reader) => ReadNullable(reader, ReadVector2);
        public static Vector3? ReadVector3Nullable(this NetworkReader reader) => ReadNullable(reader, ReadVector3);
        public static Vector4? ReadVector4Nullable(this NetworkReader reader) => ReadNullable(reader, ReadVector4);
        public static Vector2Int? ReadVector2IntNullable(this NetworkReader reader) => ReadNullable(reader, ReadVector2Int);
        public static Vector3Int? ReadVector3IntNullable(this NetworkReader reader) => ReadNullable(reader, ReadVector3Int);
        public static Color? ReadColorNullable(this NetworkReader reader) => ReadNullable(reader, ReadColor);
        public static Color32? ReadColor32Nullable(this NetworkReader reader) => ReadNullable(reader, ReadColor32);
        public static Quaternion? ReadQuaternionNullable(this NetworkReader reader) => ReadNullable(reader, ReadQuaternion);
        public static Rect? ReadRectNullable(this NetworkReader reader) => ReadNullable(reader, ReadRect);
        public static Plane? ReadPlaneNullable(this NetworkReader reader) => ReadNullable(reader, ReadPlane);
        public static Ray? ReadRayNullable(this NetworkReader reader) => ReadNullable(reader, ReadRay);
        public static Matrix4x4? ReadMatrix4x4Nullable(this NetworkReader reader) => ReadNullable(reader, ReadMatrix4x4);
        public static Guid? ReadGuidNullable(this NetworkReader reader) => ReadNullable(reader, ReadGuid);

        /// <summary>
        /// The netId is looked up only in NetworkClient.spawned, so on a host or dedicated server
        /// an object that is spawned only on the server reads as null. Mirror also searches
        /// NetworkServer.spawned when the server is active, and it logs a warning when the netId is
        /// not found.
        /// </summary>
        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            if (netId == 0) return null;
            return NetworkClient.spawned.TryGetValue(netId, out NetworkIdentity identity) ? identity : null;
        }
        /// <summary>
        /// The object is looked up only in NetworkClient.spawned, unlike Mirror, which also
        /// searches the server's spawned objects. The component index byte is always consumed once
        /// the netId is nonzero, even when the lookup fails, so later fields still line up.
        /// </summary>
        public static NetworkBehaviour ReadNetworkBehaviour(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            if (netId == 0) return null;
            byte componentIndex = reader.ReadByte();
            if (!NetworkClient.spawned.TryGetValue(netId, out NetworkIdentity identity) || identity == null) return null;
            NetworkBehaviour[] behaviours = identity.NetworkBehaviours;
            return componentIndex < behaviours.Length ? behaviours[componentIndex] : null;
        }
        public static T ReadNetworkBehaviour<T>(this NetworkReader reader) where T : NetworkBehaviour => reader.ReadNetworkBehaviour() as T;
        public static NetworkBehaviour.NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            byte componentIndex = netId != 0 ? reader.ReadByte() : (byte)0;
            return new NetworkBehaviour.NetworkBehaviourSyncVar(netId, componentIndex);
        }
        public static Transform ReadTransform(this NetworkReader reader)
        {
            NetworkIdentity identity = reader.ReadNetworkIdentity();
            return identity != null ? identity.transform : null;
        }
        public static GameObject ReadGameObject(this NetworkReader reader)
        {
            NetworkIdentity identity = reader.ReadNetworkIdentity();
            return identity != null ? identity.gameObject : null;
        }

        /// <summary>
        /// Only a name is written and read here, and a new Texture2D is built from that name.
        /// Mirror instead writes the width and height followed by the Color32 pixel array, and its
        /// reader creates a texture of that size and fills it with those pixels. The two wire
        /// formats do not match.
        /// </summary>
        public static Texture2D ReadTexture2D(this NetworkReader reader)
        {
            string name = reader.ReadString();
            return name == null ? null : new Texture2D(name);
        }
        /// <summary>
        /// Only the name is sent. Mirror's sprite writer sends the texture's pixel data, the
        /// sprite's rect and its pivot, and its reader rebuilds the sprite with Sprite.Create.
        /// </summary>
        public static Sprite ReadSprite(this NetworkReader reader)
        {
            string name = reader.ReadString();
            return name == null ? null : new Sprite(name);
        }

        public static List<T> ReadList<T>(this NetworkReader reader)
        {
            int length = reader.ReadInt();
            if (length < 0) return null;
            if (length > reader.Remaining)
                throw new EndOfStreamException($"ReadList can't read {length} elements with only {reader.Remaining} bytes remaining");
            List<T> result = new List<T>(length);
            for (int i = 0; i < length; i++) result.Add(reader.Read<T>());
            return result;
        }
        public static T[] ReadArray<T>(this NetworkReader reader)
        {
            int length = reader.ReadInt();
            if (length < 0) return null;
            if (length > reader.Remaining)
                throw new EndOfStreamException($"ReadArray can't read {length} elements with only {reader.Remaining} bytes remaining");
            T[] result = new T[length];
            for (int i = 0; i < length; i++) result[i] = reader.Read<T>();
            return result;
        }
    }

    public abstract partial class NetworkBehaviour
    {
        public struct NetworkBehaviourSyncVar
        {
            public uint netId;
            public byte componentIndex;
            public NetworkBehaviourSyncVar(uint netId, int componentIndex)
            {
                this.netId = netId;
                this.componentIndex = (byte)componentIndex;
            }
        }
    }

    public interface NetworkMessage { }

    public enum SceneOperation : byte { Normal, LoadAdditive, UnloadAdditive }

    public struct ReadyMessage : NetworkMessage { }
    public struct NotReadyMessage : NetworkMessage { }
    public struct AddPlayerMessage : NetworkMessage { }

    public struct SceneMessage : NetworkMessage
    {
        public string sceneName;
        public SceneOperation sceneOperation;
        public bool customHandling;
    }

    public struct CommandMessage : NetworkMessage
    {
        public uint netId;
        public byte componentIndex;
        public int functionHash;
        public ArraySegment<byte> payload;
    }

    public struct RpcMessage : NetworkMessage
    {
        public uint netId;
        public byte componentIndex;
        public int functionHash;
        public ArraySegment<byte> payload;
    }

    public struct SpawnMessage : NetworkMessage
    {
        public uint netId;
        public bool isLocalPlayer;
        public bool isOwner;
        public ulong sceneId;
        public Guid assetId;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public ArraySegment<byte> payload;
    }

    public struct ChangeOwnerMessage : NetworkMessage
    {
        public uint netId;
        public bool isOwner;
        public bool isLocalPlayer;
    }

    public struct ObjectSpawnStartedMessage : NetworkMessage { }
    public struct ObjectSpawnFinishedMessage : NetworkMessage { }
    public struct ObjectDestroyMessage : NetworkMessage { public uint netId; }
    public struct ObjectHideMessage : NetworkMessage { public uint netId; }

    public struct EntityStateMessage : NetworkMessage
    {
        public uint netId;
        public ArraySegment<byte> payload;
    }

    public struct NetworkPingMessage : NetworkMessage { public double clientTime; }

    public struct NetworkPongMessage : NetworkMessage
    {
        public double clientTime;
        public double serverTime;
    }
}
