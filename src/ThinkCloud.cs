/*
 * Thought bubble that shows the current AI behaviour's sprite through an Animator, and is turned
 * to the map rotation every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThinkCloud : MonoBehaviour
{
	Animator animator;
	public SpriteRenderer Sprite;

	Sprite SpriteIcon;
	public float VisibleTime;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	public void Visualize( IAIBehaviour behaviour, AIController controller )
	{
		if( behaviour == null )
		{
			SpriteIcon = null;
		}
		else
		{
			var sprite = behaviour.GetSprite( controller );
			// The trigger fires only when the icon actually changes.
			if( sprite != SpriteIcon )
			{
				animator.SetTrigger( "Update" );
			}

			SpriteIcon = sprite;
			Sprite.sprite = SpriteIcon;
		}
		UpdateVisibility();
		// Each visible icon restarts the VisibleTime countdown to hiding.
		if( SpriteIcon != null )
		{
			CancelInvoke( "Hide" );
			Invoke( "Hide", VisibleTime );
		}
	}

	private void UpdateVisibility()
	{
		animator.SetBool( "Visible", SpriteIcon != null );
	}

	void Hide()
	{
		animator.SetBool( "Visible", false );
	}

	void Update()
	{
		transform.rotation = MapData.Instance.MapRotationQuart;
	}
}
