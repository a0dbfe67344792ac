/*
 * Lists an icon for each puppet in a group selection and highlights the one that is selected on
 * its own. A group selection adds icons, and a group deselection destroys them all. Each single
 * select or deselect event rechecks every icon's highlight against the puppet in that event.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectedPuppetsBox : MonoBehaviour
{
    public Transform PuppetContainer;
    public PuppetIcon PuppetIconPrefab;
    private List<PuppetIcon> PuppetIcons = new List<PuppetIcon>();

    Puppet selected;

    private void Start()
    {
        EventManager.Instance.OnPuppetsSelected += PuppetsSelected;
        EventManager.Instance.OnPuppetsDeseleced += PuppetsDeselected;
        EventManager.Instance.OnPuppetSelected += UpdateSelectedPuppet;
        EventManager.Instance.OnPuppetDeselected += UpdateSelectedPuppet;
    }

    private void UpdateSelectedPuppet(Puppet puppet)
    {
        foreach (PuppetIcon ico in PuppetIcons)
        {
            ico.SetSelected(ico.Puppet == puppet);
        }
    }

    private void PuppetsSelected(List<Puppet> puppets)
    {
        // Icons are added without clearing, so a second group selection with no deselection in
        // between adds to the existing icons.
        foreach (Puppet puppet in puppets)
        {
            PuppetIcon Ico = GameObject.Instantiate(PuppetIconPrefab, PuppetContainer);
            Ico.SetPuppet(puppet);
            PuppetIcons.Add(Ico);
        }
    }

    private void PuppetsDeselected(List<Puppet> puppets)
    {
        foreach (PuppetIcon ico in PuppetIcons)
        {
            // Destroy runs at the end of the frame, but the list is cleared at once so highlight
            // updates skip the old icons.
            GameObject.Destroy(ico.gameObject);
        }
        PuppetIcons.Clear();
    }
}
