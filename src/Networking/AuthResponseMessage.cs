/*
 * Mirror network message for authentication responses; it has no fields.
 */
using Mirror;

public struct AuthResponseMessage : NetworkMessage
{
}
