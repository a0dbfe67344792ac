using UnityEngine;

/// <summary>
/// A place on a puppet's marionette where attachments are put (see Puppet.GetSocket).
/// </summary>
public class Socket : MonoBehaviour
{
    public SocketName SocketName;
}
