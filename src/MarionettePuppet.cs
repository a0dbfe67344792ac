/*
 * Passes cursor enter and exit on to the Puppet found on this object or a parent in Awake, so
 * hovering here acts as hovering that puppet.
 */
using UnityEngine;

public class MarionettePuppet : MonoBehaviour, ICursorHoverable {
    [HideInInspector]
    public Puppet Puppet;

    private void Awake() {
        Puppet = GetComponentInParent<Puppet>();
    }

    #region ICursorHoverable

    public void OnCursorEnter() {
        Puppet.OnCursorEnter();
    }

    public void OnCursorExit() {
        Puppet.OnCursorExit();
    }

    GameObject ICursorHoverable.gameObject { get { return gameObject; } }

    #endregion
}
