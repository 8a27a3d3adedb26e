/*
 * Converts network messages and game data types to and from bytes by appending or consuming their
 * fields in a fixed order on a Mirror NetworkWriter or NetworkReader. Each _Write_ method is
 * paired with a _Read_ method that must visit the same fields in the same order with the same
 * encodings, because the stream carries no field names or tags. InitReadWriters runs once before
 * the first scene loads. It stores these methods, or lambdas over built-in extensions, in Mirror's
 * per-type Writer<T>.write and Reader<T>.read slots. The list and array helpers then look up their
 * element types in those same slots.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// Holds no state of its own; the only shared state is the set of Writer&lt;T&gt; and
    /// Reader&lt;T&gt; delegate slots that InitReadWriters fills.
    /// </summary>
    public static class GeneratedNetworkCode
    {
        // ReadyMessage
        public static ReadyMessage _Read_ReadyMessage(NetworkReader _)
        {
            return new ReadyMessage
            {
            };
        }
        /// <summary>
        /// Writes zero bytes, matching _Read_ReadyMessage; adding a field here without reading it
        /// there would leave stray bytes for whatever is read next.
        /// </summary>
        public static void _Write_ReadyMessage(NetworkWriter _, ReadyMessage value)
        {
        }

        // NotReadyMessage
        public static NotReadyMessage _Read_NotReadyMessage(NetworkReader _)
        {
            return new NotReadyMessage
            {
            };
        }
        public static void _Write_NotReadyMessage(NetworkWriter _, NotReadyMessage value)
        {
        }

        // AddPlayerMessage
        public static AddPlayerMessage _Read_AddPlayerMessage(NetworkReader _)
        {
            return new AddPlayerMessage
            {
            };
        }
        public static void _Write_AddPlayerMessage(NetworkWriter _, AddPlayerMessage value)
        {
        }

        // SceneMessage
        public static SceneMessage _Read_SceneMessage(NetworkReader _)
        {
            // Reads the string, then one byte for the operation, then a bool, in exactly the order
            // _Write_SceneMessage emits them; reordering either side shifts every later field.
            return new SceneMessage
            {
                sceneName = _.ReadString(),
                sceneOperation = _Read_SceneOperation(_),
                customHandling = _.ReadBool()
            };
        }
        /// <summary>
        /// Turns one byte back into SceneOperation with a plain cast and no range check, so a byte
        /// that matches no declared member still yields an enum value with that number.
        /// </summary>
        public static SceneOperation _Read_SceneOperation(NetworkReader _)
        {
            return (SceneOperation)_.ReadByte();
        }
        public static void _Write_SceneMessage(NetworkWriter _, SceneMessage value)
        {
            _.WriteString(value.sceneName);
            _Write_SceneOperation(_, value.sceneOperation);
            _.WriteBool(value.customHandling);
        }
        /// <summary>
        /// Writes the enum as a single byte; a member whose underlying value exceeded 255 would be
        /// cut down by the cast, e.g. 256 becomes 0, so SceneOperation values must stay within byte
        /// range to round-trip.
        /// </summary>
        public static void _Write_SceneOperation(NetworkWriter _, SceneOperation value)
        {
            _.WriteByte((byte)value);
        }

        // CommandMessage
        public static CommandMessage _Read_CommandMessage(NetworkReader _)
        {
            // Layout is netId, component byte, function hash, then a size-prefixed payload;
            // storing componentIndex as a byte limits it to 0 through 255.
            return new CommandMessage
            {
                netId = _.ReadUInt(),
                componentIndex = _.ReadByte(),
                functionHash = _.ReadInt(),
                payload = _.ReadBytesAndSizeSegment()
            };
        }
        /// <summary>
        /// The size prefix written with the payload lets the reader take back exactly the payload's
        /// bytes, so the payload may hold any further serialized data without disturbing the fields
        /// around it.
        /// </summary>
        public static void _Write_CommandMessage(NetworkWriter _, CommandMessage value)
        {
            _.WriteUInt(value.netId);
            _.WriteByte(value.componentIndex);
            _.WriteInt(value.functionHash);
            _.WriteBytesAndSizeSegment(value.payload);
        }

        // RpcMessage
        public static RpcMessage _Read_RpcMessage(NetworkReader _)
        {
            // RpcMessage uses the same four-field layout as CommandMessage, so for equal values
            // their bytes are identical; only the message type tells them apart.
            return new RpcMessage
            {
                netId = _.ReadUInt(),
                componentIndex = _.ReadByte(),
                functionHash = _.ReadInt(),
                payload = _.ReadBytesAndSizeSegment()
            };
        }
        public static void _Write_RpcMessage(NetworkWriter _, RpcMessage value)
        {
            _.WriteUInt(value.netId);
            _.WriteByte(value.componentIndex);
            _.WriteInt(value.functionHash);
            _.WriteBytesAndSizeSegment(value.payload);
        }

        // SpawnMessage
        public static SpawnMessage _Read_SpawnMessage(NetworkReader _)
        {
            // Reads netId, two flags, sceneId, assetId, position, rotation, scale and finally the
            // payload; sceneId and assetId are both always present in the stream, so choosing
            // which one applies is left to the caller.
            return new SpawnMessage
            {
                netId = _.ReadUInt(),
                isLocalPlayer = _.ReadBool(),
                isOwner = _.ReadBool(),
                sceneId = _.ReadULong(),
                assetId = _.ReadGuid(),
                position = _.ReadVector3(),
                rotation = _.ReadQuaternion(),
                scale = _.ReadVector3(),
                payload = _.ReadBytesAndSizeSegment()
            };
        }
        /// <summary>
        /// Must mirror _Read_SpawnMessage field for field. Here isLocalPlayer precedes isOwner,
        /// while ChangeOwnerMessage puts them the other way round, so copying lines between the two
        /// would swap the flags without any error.
        /// </summary>
        public static void _Write_SpawnMessage(NetworkWriter _, SpawnMessage value)
        {
            _.WriteUInt(value.netId);
            _.WriteBool(value.isLocalPlayer);
            _.WriteBool(value.isOwner);
            _.WriteULong(value.sceneId);
            _.WriteGuid(value.assetId);
            _.WriteVector3(value.position);
            _.WriteQuaternion(value.rotation);
            _.WriteVector3(value.scale);
            _.WriteBytesAndSizeSegment(value.payload);
        }

        // ChangeOwnerMessage
        public static ChangeOwnerMessage _Read_ChangeOwnerMessage(NetworkReader _)
        {
            // Reads isOwner before isLocalPlayer, the reverse of SpawnMessage; both are single
            // bools, so a mismatch with the writer would not fail, it would just swap their
            // meanings.
            return new ChangeOwnerMessage
            {
                netId = _.ReadUInt(),
                isOwner = _.ReadBool(),
                isLocalPlayer = _.ReadBool()
            };
        }
        public static void _Write_ChangeOwnerMessage(NetworkWriter _, ChangeOwnerMessage value)
        {
            _.WriteUInt(value.netId);
            _.WriteBool(value.isOwner);
            _.WriteBool(value.isLocalPlayer);
        }

        // ObjectSpawnStartedMessage
        public static ObjectSpawnStartedMessage _Read_ObjectSpawnStartedMessage(NetworkReader _)
        {
            // ObjectSpawnStartedMessage and ObjectSpawnFinishedMessage carry no fields, so each
            // encodes to zero bytes and decodes to a default instance.
            return new ObjectSpawnStartedMessage
            {
            };
        }
        public static void _Write_ObjectSpawnStartedMessage(NetworkWriter _, ObjectSpawnStartedMessage value)
        {
        }

        // ObjectSpawnFinishedMessage
        public static ObjectSpawnFinishedMessage _Read_ObjectSpawnFinishedMessage(NetworkReader _)
        {
            return new ObjectSpawnFinishedMessage
            {
            };
        }
        public static void _Write_ObjectSpawnFinishedMessage(NetworkWriter _, ObjectSpawnFinishedMessage value)
        {
        }

        // ObjectDestroyMessage
        public static ObjectDestroyMessage _Read_ObjectDestroyMessage(NetworkReader _)
        {
            // ObjectDestroyMessage and ObjectHideMessage share a one-field layout, a single uint
            // netId, so for the same object their bytes are identical and only the message type
            // distinguishes them.
            return new ObjectDestroyMessage
            {
                netId = _.ReadUInt()
            };
        }
        public static void _Write_ObjectDestroyMessage(NetworkWriter _, ObjectDestroyMessage value)
        {
            _.WriteUInt(value.netId);
        }

        // ObjectHideMessage
        public static ObjectHideMessage _Read_ObjectHideMessage(NetworkReader _)
        {
            return new ObjectHideMessage
            {
                netId = _.ReadUInt()
            };
        }
        public static void _Write_ObjectHideMessage(NetworkWriter _, ObjectHideMessage value)
        {
            _.WriteUInt(value.netId);
        }

        // EntityStateMessage
        public static EntityStateMessage _Read_EntityStateMessage(NetworkReader _)
        {
            // The payload's length is written explicitly after netId, so the reader stops exactly
            // at the end of this entity's state and never reads into the following data.
            return new EntityStateMessage
            {
                netId = _.ReadUInt(),
                payload = _.ReadBytesAndSizeSegment()
            };
        }
        public static void _Write_EntityStateMessage(NetworkWriter _, EntityStateMessage value)
        {
            _.WriteUInt(value.netId);
            _.WriteBytesAndSizeSegment(value.payload);
        }

        // NetworkPingMessage
        public static NetworkPingMessage _Read_NetworkPingMessage(NetworkReader _)
        {
            // The ping carries only the sender's clientTime as a double.
            return new NetworkPingMessage
            {
                clientTime = _.ReadDouble()
            };
        }
        public static void _Write_NetworkPingMessage(NetworkWriter _, NetworkPingMessage value)
        {
            _.WriteDouble(value.clientTime);
        }

        // NetworkPongMessage
        public static NetworkPongMessage _Read_NetworkPongMessage(NetworkReader _)
        {
            // The pong repeats clientTime first and then adds serverTime; both are doubles, so a
            // swapped order on one side would go unnoticed and yield wrong times rather than an
            // error.
            return new NetworkPongMessage
            {
                clientTime = _.ReadDouble(),
                serverTime = _.ReadDouble()
            };
        }
        public static void _Write_NetworkPongMessage(NetworkWriter _, NetworkPongMessage value)
        {
            _.WriteDouble(value.clientTime);
            _.WriteDouble(value.serverTime);
        }

        // List<PlayerStats>
        public static void _Write_List_PlayerStats_(NetworkWriter writer, List<PlayerStats> value)
        {
            // WriteList writes the list's count and then each element through
            // Writer<PlayerStats>.write, which InitReadWriters sets to _Write_PlayerStats, so this
            // helper depends on that slot being filled before use.
            writer.WriteList(value);
        }
/// <summary>
/// Writes 18 values in fixed order: two strings, playerId, eight int counters, nemesis and target,
/// the nested interactions list, then four uint ids. For example, inserting a new int after
/// totalDrinks on this side only would make the reader take it as drinksGiven and shift every later
/// counter by one place.
/// </summary>
public static void _Write_PlayerStats(NetworkWriter writer, PlayerStats value)
        {
        writer.WriteString(value.playerName);
        writer.WriteString(value.title);
            writer.WriteUInt(value.playerId);
            writer.WriteInt(value.totalDrinks);
            writer.WriteInt(value.drinksGiven);
            writer.WriteInt(value.drinksReceived);
           writer.WriteInt(value.drinksAsLady);
            writer.WriteInt(value.roundsAsLady);
            writer.WriteInt(value.rulesBroken);
            writer.WriteInt(value.timesSnitched);
            writer.WriteInt(value.votesReceived);
            writer.WriteUInt(value.nemesis);
            writer.WriteUInt(value.target);
            // The nested list is written inline through its own helper, so its count and elements
            // sit between target and mostVotesFrom in the stream, and the reader must decode it at
            // the same point.
            _Write_List_Interaction_(writer, value.interactions);
            writer.WriteUInt(value.mostVotesFrom);
            writer.WriteUInt(value.mostDrinksFrom);
           writer.WriteUInt(value.mostVotesTo);
            writer.WriteUInt(value.mostDrinksTo);
        }

        // List<Interaction>
        public static void _Write_List_Interaction_(NetworkWriter writer, List<Interaction> value)
        {
           // Each element goes through Writer<Interaction>.write, which is _Write_Interaction once
           // it has been registered.
           writer.WriteList(value);
        }
        /// <summary>
        /// Six values per interaction: two uint ids, then votesReceived, votesGiven, drinksReceived
        /// and drinksGiven as ints; _Read_Interaction expects this exact sequence.
        /// </summary>
        public static void _Write_Interaction(NetworkWriter writer, Interaction value)
        {
            writer.WriteUInt(value.playerId);
            writer.WriteUInt(value.enemyId);
            writer.WriteInt(value.votesReceived);
         writer.WriteInt(value.votesGiven);
            writer.WriteInt(value.drinksReceived);
            writer.WriteInt(value.drinksGiven);
        }

        // List<PlayerStats>
        public static List<PlayerStats> _Read_List_PlayerStats_(NetworkReader reader)
        {
           // ReadList reads the count and then calls Reader<PlayerStats>.read that many times, so
           // it produces _Read_PlayerStats results only after InitReadWriters has run.
           return reader.ReadList<PlayerStats>();
        }
        public static PlayerStats _Read_PlayerStats(NetworkReader reader)
        {
            // Object-initializer assignments run top to bottom, so the reads happen in the listed
            // order, which matches _Write_PlayerStats; moving a line changes which bytes each
            // field receives.
            return new PlayerStats
            {
playerName = reader.ReadString(),
            title = reader.ReadString(),
                playerId = reader.ReadUInt(),
                totalDrinks = reader.ReadInt(),
          drinksGiven = reader.ReadInt(),
                drinksReceived = reader.ReadInt(),
                drinksAsLady = reader.ReadInt(),
                roundsAsLady = reader.ReadInt(),
            rulesBroken = reader.ReadInt(),
    timesSnitched = reader.ReadInt(),
     votesReceived = reader.ReadInt(),
                nemesis = reader.ReadUInt(),
                target = reader.ReadUInt(),
       interactions = _Read_List_Interaction_(reader),
                mostVotesFrom = reader.ReadUInt(),
        mostDrinksFrom = reader.ReadUInt(),
                mostVotesTo = reader.ReadUInt(),
             mostDrinksTo = reader.ReadUInt()
            };
        }

        // List<Interaction>
        public static List<Interaction> _Read_List_Interaction_(NetworkReader reader)
        {
            // Element decoding goes through Reader<Interaction>.read, which is set to
            // _Read_Interaction.
            return reader.ReadList<Interaction>();
        }
        public static Interaction _Read_Interaction(NetworkReader reader)
        {
           // Same top-to-bottom initializer rule: the six reads must follow _Write_Interaction's
           // order, and because the two ids and the four counters each share a type, a swap would
           // not be detected.
           return new Interaction
            {
              playerId = reader.ReadUInt(),
                enemyId = reader.ReadUInt(),
                votesReceived = reader.ReadInt(),
                votesGiven = reader.ReadInt(),
                drinksReceived = reader.ReadInt(),
                drinksGiven = reader.ReadInt()
            };
        }

        // List<string>
        public static void _Write_List_string_(NetworkWriter writer, List<string> value)
        {
           // List<string> elements are encoded through Writer<string>.write, which is registered
           // in InitReadWriters as WriteString.
           writer.WriteList(value);
        }
        public static List<string> _Read_List_string_(NetworkReader reader)
        {
            return reader.ReadList<string>();
        }

        // List<GameObject>
        public static void _Write_List_GameObject_(NetworkWriter writer, List<GameObject> value)
        {
            // Each element is written through Writer<GameObject>.write, so the list carries
            // whatever WriteGameObject encodes for each object rather than the object's fields.
            writer.WriteList(value);
        }
        public static List<GameObject> _Read_List_GameObject_(NetworkReader reader)
        {
           // Each element is rebuilt through Reader<GameObject>.read, that is ReadGameObject.
           return reader.ReadList<GameObject>();
        }

        // System.UInt32[]
        public static void _Write_System_UInt32_Array(NetworkWriter writer, uint[] value)
        {
            // WriteArray writes the length and then each uint through Writer<uint>.write.
            writer.WriteArray(value);
        }
        public static uint[] _Read_System_UInt32_Array(NetworkReader reader)
        {
            // ReadArray reads the length and then that many uints through Reader<uint>.read.
            return reader.ReadArray<uint>();
        }

        // PlayerData
        public static PlayerData _Read_PlayerData(NetworkReader reader)
        {
            // Seven reads in order: name, id, isReady, playerPos, placeholderQ, placeholder8,
            // isLady; the two strings sit between the Vector3 and the last bool, so a mismatch in
            // those two lines would also corrupt isLady.
            return new PlayerData
            {
            playerName = reader.ReadString(),
           playerId = reader.ReadUInt(),
              isReady = reader.ReadBool(),
                playerPos = reader.ReadVector3(),
                placeholderQ = reader.ReadString(),
            placeholder8 = reader.ReadString(),
          isLady = reader.ReadBool()
            };
        }
        /// <summary>
        /// Must stay in step with _Read_PlayerData; writing placeholder8 before placeholderQ on
        /// this side only would not fail, it would just swap the two strings on arrival.
        /// </summary>
        public static void _Write_PlayerData(NetworkWriter writer, PlayerData value)
        {
            writer.WriteString(value.playerName);
            writer.WriteUInt(value.playerId);
   writer.WriteBool(value.isReady);
            writer.WriteVector3(value.playerPos);
            writer.WriteString(value.placeholderQ);
  writer.WriteString(value.placeholder8);
            writer.WriteBool(value.isLady);
        }
        /// <summary>
        /// Unity calls this once before the first scene loads, so every slot is filled before scene
        /// objects start running; a later assignment to the same slot would replace the entry set
        /// here.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitReadWriters()
        {
            // Built-in types map straight to the writer's extension methods; each nullable variant
            // needs its own entry because Writer<int> and Writer<int?> are distinct generic types
            // with separate slots.
            Writer<byte>.write = (writer, value) => writer.WriteByte(value);
            Writer<byte?>.write = (writer, value) => writer.WriteByteNullable(value);
            Writer<sbyte>.write = (writer, value) => writer.WriteSByte(value);
            Writer<sbyte?>.write = (writer, value) => writer.WriteSByteNullable(value);
            Writer<char>.write = (writer, value) => writer.WriteChar(value);
            Writer<char?>.write = (writer, value) => writer.WriteCharNullable(value);
            Writer<bool>.write = (writer, value) => writer.WriteBool(value);
            Writer<bool?>.write = (writer, value) => writer.WriteBoolNullable(value);
            Writer<short>.write = (writer, value) => writer.WriteShort(value);
            Writer<short?>.write = (writer, value) => writer.WriteShortNullable(value);
            Writer<ushort>.write = (writer, value) => writer.WriteUShort(value);
            Writer<ushort?>.write = (writer, value) => writer.WriteUShortNullable(value);
            Writer<int>.write = (writer, value) => writer.WriteInt(value);
            Writer<int?>.write = (writer, value) => writer.WriteIntNullable(value);
            Writer<uint>.write = (writer, value) => writer.WriteUInt(value);
            Writer<uint?>.write = (writer, value) => writer.WriteUIntNullable(value);
            Writer<long>.write = (writer, value) => writer.WriteLong(value);
            Writer<long?>.write = (writer, value) => writer.WriteLongNullable(value);
            Writer<ulong>.write = (writer, value) => writer.WriteULong(value);
            Writer<ulong?>.write = (writer, value) => writer.WriteULongNullable(value);
            Writer<float>.write = (writer, value) => writer.WriteFloat(value);
            Writer<float?>.write = (writer, value) => writer.WriteFloatNullable(value);
            Writer<double>.write = (writer, value) => writer.WriteDouble(value);
            Writer<double?>.write = (writer, value) => writer.WriteDoubleNullable(value);
            Writer<decimal>.write = (writer, value) => writer.WriteDecimal(value);
            Writer<decimal?>.write = (writer, value) => writer.WriteDecimalNullable(value);
            Writer<string>.write = (writer, value) => writer.WriteString(value);
            // Both the segment form and the array form write a size prefix before the bytes, so
            // the matching readers know how many bytes to take.
            Writer<ArraySegment<byte>>.write = (writer, value) => writer.WriteBytesAndSizeSegment(value);
            Writer<byte[]>.write = (writer, value) => writer.WriteBytesAndSize(value);
            Writer<Vector2>.write = (writer, value) => writer.WriteVector2(value);
            Writer<Vector2?>.write = (writer, value) => writer.WriteVector2Nullable(value);
            Writer<Vector3>.write = (writer, value) => writer.WriteVector3(value);
            Writer<Vector3?>.write = (writer, value) => writer.WriteVector3Nullable(value);
            Writer<Vector4>.write = (writer, value) => writer.WriteVector4(value);
            Writer<Vector4?>.write = (writer, value) => writer.WriteVector4Nullable(value);
            Writer<Vector2Int>.write = (writer, value) => writer.WriteVector2Int(value);
            Writer<Vector2Int?>.write = (writer, value) => writer.WriteVector2IntNullable(value);
            Writer<Vector3Int>.write = (writer, value) => writer.WriteVector3Int(value);
            Writer<Vector3Int?>.write = (writer, value) => writer.WriteVector3IntNullable(value);
            Writer<Color>.write = (writer, value) => writer.WriteColor(value);
            Writer<Color?>.write = (writer, value) => writer.WriteColorNullable(value);
            Writer<Color32>.write = (writer, value) => writer.WriteColor32(value);
            Writer<Color32?>.write = (writer, value) => writer.WriteColor32Nullable(value);
            Writer<Quaternion>.write = (writer, value) => writer.WriteQuaternion(value);
            Writer<Quaternion?>.write = (writer, value) => writer.WriteQuaternionNullable(value);
            Writer<Rect>.write = (writer, value) => writer.WriteRect(value);
            Writer<Rect?>.write = (writer, value) => writer.WriteRectNullable(value);
            Writer<Plane>.write = (writer, value) => writer.WritePlane(value);
            Writer<Plane?>.write = (writer, value) => writer.WritePlaneNullable(value);
            Writer<Ray>.write = (writer, value) => writer.WriteRay(value);
            Writer<Ray?>.write = (writer, value) => writer.WriteRayNullable(value);
            Writer<Matrix4x4>.write = (writer, value) => writer.WriteMatrix4x4(value);
            Writer<Matrix4x4?>.write = (writer, value) => writer.WriteMatrix4x4Nullable(value);
            Writer<Guid>.write = (writer, value) => writer.WriteGuid(value);
            Writer<Guid?>.write = (writer, value) => writer.WriteGuidNullable(value);
            // Network object references use Mirror's own reference encoders instead of writing the
            // component's fields.
            Writer<NetworkIdentity>.write = (writer, value) => writer.WriteNetworkIdentity(value);
            Writer<NetworkBehaviour>.write = (writer, value) => writer.WriteNetworkBehaviour(value);
            Writer<Transform>.write = (writer, value) => writer.WriteTransform(value);
            Writer<GameObject>.write = (writer, value) => writer.WriteGameObject(value);
            Writer<Uri>.write = (writer, value) => writer.WriteUri(value);
            Writer<Texture2D>.write = (writer, value) => writer.WriteTexture2D(value);
            Writer<Sprite>.write = (writer, value) => writer.WriteSprite(value);
            // Custom messages and data types point at the methods above. The order of these lines
            // does not matter as long as every slot is set before the first write, including
            // element slots such as PlayerStats that the list entries rely on.
            Writer<ReadyMessage>.write = _Write_ReadyMessage;
            Writer<NotReadyMessage>.write = _Write_NotReadyMessage;
            Writer<AddPlayerMessage>.write = _Write_AddPlayerMessage;
            Writer<SceneMessage>.write = _Write_SceneMessage;
            Writer<SceneOperation>.write = _Write_SceneOperation;
            Writer<CommandMessage>.write = _Write_CommandMessage;
            Writer<RpcMessage>.write = _Write_RpcMessage;
            Writer<SpawnMessage>.write = _Write_SpawnMessage;
            Writer<ChangeOwnerMessage>.write = _Write_ChangeOwnerMessage;
            Writer<ObjectSpawnStartedMessage>.write = _Write_ObjectSpawnStartedMessage;
            Writer<ObjectSpawnFinishedMessage>.write = _Write_ObjectSpawnFinishedMessage;
            Writer<ObjectDestroyMessage>.write = _Write_ObjectDestroyMessage;
            Writer<ObjectHideMessage>.write = _Write_ObjectHideMessage;
            Writer<EntityStateMessage>.write = _Write_EntityStateMessage;
            Writer<NetworkPingMessage>.write = _Write_NetworkPingMessage;
            Writer<NetworkPongMessage>.write = _Write_NetworkPongMessage;
            Writer<List<PlayerStats>>.write = _Write_List_PlayerStats_;
            Writer<PlayerStats>.write = _Write_PlayerStats;
            Writer<List<Interaction>>.write = _Write_List_Interaction_;
            Writer<Interaction>.write = _Write_Interaction;
            Writer<List<string>>.write = _Write_List_string_;
            Writer<List<GameObject>>.write = _Write_List_GameObject_;
            // UILobby uses the generic NetworkBehaviour writer, so a UILobby value is sent as a
            // behaviour reference in the same way Writer<NetworkBehaviour> sends one.
            Writer<UILobby>.write = NetworkWriterExtensions.WriteNetworkBehaviour;
            Writer<uint[]>.write = _Write_System_UInt32_Array;
            Writer<PlayerData>.write = _Write_PlayerData;
            // Reader slots mirror the writer slots one type at a time; a type with a writer but no
            // reader could be sent but not decoded on arrival.
            Reader<byte>.read = _ => _.ReadByte();
            Reader<byte?>.read = _ => _.ReadByteNullable();
            Reader<sbyte>.read = _ => _.ReadSByte();
            Reader<sbyte?>.read = _ => _.ReadSByteNullable();
            Reader<char>.read = _ => _.ReadChar();
            Reader<char?>.read = _ => _.ReadCharNullable();
            Reader<bool>.read = _ => _.ReadBool();
            Reader<bool?>.read = _ => _.ReadBoolNullable();
            Reader<short>.read = _ => _.ReadShort();
            Reader<short?>.read = _ => _.ReadShortNullable();
            Reader<ushort>.read = _ => _.ReadUShort();
            Reader<ushort?>.read = _ => _.ReadUShortNullable();
            Reader<int>.read = _ => _.ReadInt();
            Reader<int?>.read = _ => _.ReadIntNullable();
            Reader<uint>.read = _ => _.ReadUInt();
            Reader<uint?>.read = _ => _.ReadUIntNullable();
            Reader<long>.read = _ => _.ReadLong();
            Reader<long?>.read = _ => _.ReadLongNullable();
            Reader<ulong>.read = _ => _.ReadULong();
            Reader<ulong?>.read = _ => _.ReadULongNullable();
            Reader<float>.read = _ => _.ReadFloat();
            Reader<float?>.read = _ => _.ReadFloatNullable();
            Reader<double>.read = _ => _.ReadDouble();
            Reader<double?>.read = _ => _.ReadDoubleNullable();
            Reader<decimal>.read = _ => _.ReadDecimal();
            Reader<decimal?>.read = _ => _.ReadDecimalNullable();
            Reader<string>.read = _ => _.ReadString();
            Reader<byte[]>.read = _ => _.ReadBytesAndSize();
            Reader<ArraySegment<byte>>.read = _ => _.ReadBytesAndSizeSegment();
            Reader<Vector2>.read = _ => _.ReadVector2();
            Reader<Vector2?>.read = _ => _.ReadVector2Nullable();
            Reader<Vector3>.read = _ => _.ReadVector3();
            Reader<Vector3?>.read = _ => _.ReadVector3Nullable();
            Reader<Vector4>.read = _ => _.ReadVector4();
            Reader<Vector4?>.read = _ => _.ReadVector4Nullable();
            Reader<Vector2Int>.read = _ => _.ReadVector2Int();
            Reader<Vector2Int?>.read = _ => _.ReadVector2IntNullable();
            Reader<Vector3Int>.read = _ => _.ReadVector3Int();
            Reader<Vector3Int?>.read = _ => _.ReadVector3IntNullable();
            Reader<Color>.read = _ => _.ReadColor();
            Reader<Color?>.read = _ => _.ReadColorNullable();
            Reader<Color32>.read = _ => _.ReadColor32();
            Reader<Color32?>.read = _ => _.ReadColor32Nullable();
            Reader<Quaternion>.read = _ => _.ReadQuaternion();
            Reader<Quaternion?>.read = _ => _.ReadQuaternionNullable();
            Reader<Rect>.read = _ => _.ReadRect();
            Reader<Rect?>.read = _ => _.ReadRectNullable();
            Reader<Plane>.read = _ => _.ReadPlane();
            Reader<Plane?>.read = _ => _.ReadPlaneNullable();
            Reader<Ray>.read = _ => _.ReadRay();
            Reader<Ray?>.read = _ => _.ReadRayNullable();
            Reader<Matrix4x4>.read = _ => _.ReadMatrix4x4();
            Reader<Matrix4x4?>.read = _ => _.ReadMatrix4x4Nullable();
            Reader<Guid>.read = _ => _.ReadGuid();
            Reader<Guid?>.read = _ => _.ReadGuidNullable();
            Reader<NetworkIdentity>.read = _ => _.ReadNetworkIdentity();
            Reader<NetworkBehaviour>.read = _ => _.ReadNetworkBehaviour();
            Reader<NetworkBehaviour.NetworkBehaviourSyncVar>.read = _ => _.ReadNetworkBehaviourSyncVar();
            Reader<Transform>.read = _ => _.ReadTransform();
            Reader<GameObject>.read = _ => _.ReadGameObject();
            Reader<Uri>.read = _ => _.ReadUri();
            Reader<Texture2D>.read = _ => _.ReadTexture2D();
            Reader<Sprite>.read = _ => _.ReadSprite();
            // Messages are read through lambdas that forward to the _Read_ methods above.
            Reader<ReadyMessage>.read = _ => _Read_ReadyMessage(_);
            Reader<NotReadyMessage>.read = _ => _Read_NotReadyMessage(_);
            Reader<AddPlayerMessage>.read = _ => _Read_AddPlayerMessage(_);
            Reader<SceneMessage>.read = _ => _Read_SceneMessage(_);
            Reader<SceneOperation>.read = _ => _Read_SceneOperation(_);
            Reader<CommandMessage>.read = _ => _Read_CommandMessage(_);
            Reader<RpcMessage>.read = _ => _Read_RpcMessage(_);
            Reader<SpawnMessage>.read = _ => _Read_SpawnMessage(_);
            Reader<ChangeOwnerMessage>.read = _ => _Read_ChangeOwnerMessage(_);
            Reader<ObjectSpawnStartedMessage>.read = _ => _Read_ObjectSpawnStartedMessage(_);
            Reader<ObjectSpawnFinishedMessage>.read = _ => _Read_ObjectSpawnFinishedMessage(_);
            Reader<ObjectDestroyMessage>.read = _ => _Read_ObjectDestroyMessage(_);
            Reader<ObjectHideMessage>.read = _ => _Read_ObjectHideMessage(_);
            Reader<EntityStateMessage>.read = _ => _Read_EntityStateMessage(_);
            Reader<NetworkPingMessage>.read = _ => _Read_NetworkPingMessage(_);
            Reader<NetworkPongMessage>.read = _ => _Read_NetworkPongMessage(_);
            Reader<List<PlayerStats>>.read = _ => _Read_List_PlayerStats_(_);
            Reader<PlayerStats>.read = _ => _Read_PlayerStats(_);
            Reader<List<Interaction>>.read = _ => _Read_List_Interaction_(_);
            Reader<Interaction>.read = _ => _Read_Interaction(_);
            Reader<List<string>>.read = _ => _Read_List_string_(_);
            Reader<List<GameObject>>.read = _ => _Read_List_GameObject_(_);
            // This is the reading counterpart of the UILobby writer entry: it decodes a behaviour
            // reference with the generic reader, typed as UILobby.
            Reader<UILobby>.read = NetworkReaderExtensions.ReadNetworkBehaviour<UILobby>;
            Reader<uint[]>.read = _ => _Read_System_UInt32_Array(_);
            // PlayerData is the last slot filled; once this method returns, every custom type in
            // this class has both a writer and a reader registered.
            Reader<PlayerData>.read = _ => _Read_PlayerData(_);
        }
    }
}
