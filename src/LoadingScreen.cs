using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay shown while the SceneLoader loads scenes. Only the Panel is shown and hidden; this
/// object stays active so that FindObjectOfType still finds it.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public GameObject Panel;
    public Text Subtext;

    public void Show()
    {
        Panel.SetActive(true);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }

    public void SetSubtext(string text)
    {
        Subtext.text = text;
    }
}
