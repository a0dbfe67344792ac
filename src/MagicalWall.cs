/*
 * Breaks a wall apart on demand. Its child rigid bodies are released to physics and pushed
 * outward, its own collider and navmesh obstacle stop blocking, and each linked field object is
 * deactivated.
 */
using UnityEngine;

public class MagicalWall : MonoBehaviour
{
    public float ExplosionRandomness;

    public GameObject[] Fields;

    public void DestroyWall()
    {
        Rigidbody[] Rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody body in Rigidbodies)
        {
            body.isKinematic = false;
            // ExplosionRandomness is used as the force magnitude, applied around the wall's own
            // position with a fixed radius of 1 unit.
            body.AddExplosionForce(ExplosionRandomness, transform.position, 1);
        }

        Collider mycollider = GetComponent<Collider>();
        UnityEngine.AI.NavMeshObstacle navmeshobstacle = GetComponent<UnityEngine.AI.NavMeshObstacle>();
        navmeshobstacle.enabled = false;
        mycollider.enabled = false;


        foreach (GameObject field in Fields)
        {
            field.SetActive(false);
        }
    }
}
