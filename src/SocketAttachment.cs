using UnityEngine;

/// <summary>
/// A prefab that an equipment item puts on a socket. Attach is called on the prefab and returns
/// the copy it made.
/// </summary>
public abstract class SocketAttachment : MonoBehaviour
{
    public abstract SocketAttachment Attach(Socket socket, Puppet puppet, Transform Marionette);
}
