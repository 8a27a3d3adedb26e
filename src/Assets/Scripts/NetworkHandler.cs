/*
 * Declares an empty NetworkBehaviour with no members of its own.
 */
using UnityEngine;
using Mirror;

public class NetworkHandler : NetworkBehaviour
{
}
