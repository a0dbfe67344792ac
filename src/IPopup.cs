/*
 * Empty abstract MonoBehaviour base that popup components such as GenericPopup derive from.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class IPopup : MonoBehaviour
{
}
