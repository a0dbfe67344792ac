using System;

/// <summary>
/// An attachment prefab of an equipment item and the socket it goes on.
/// </summary>
[Serializable]
public class SocketAttachmentData
{
    public SocketAttachment AttachedObject;
    public SocketName SocketName;
}
