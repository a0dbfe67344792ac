using UnityEngine;
using DiscordRPC;

/// <summary>
/// Shows the player's game as Discord rich presence: State names the scenario, Details the latest
/// deed. Without a running Discord client the presence is only kept.
/// </summary>
public class DiscordController : MonoBehaviour
{
    public static DiscordController Instance;

    public string ApplicationID;

    DiscordRpcClient Client;
    RichPresence Presence;

    void Awake()
    {
        Instance = this;
        Presence = new RichPresence();
        Client = new DiscordRpcClient(ApplicationID);
        Client.Initialize();
    }

    public void UpdateState(string state)
    {
        Presence.State = state;
        Client.SetPresence(Presence);
    }

    public void UpdateDetails(string details)
    {
        Presence.Details = details;
        Client.SetPresence(Presence);
    }

    void OnDestroy()
    {
        Client.Dispose();
    }
}
