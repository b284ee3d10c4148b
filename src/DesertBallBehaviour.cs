/*
 * Each "PlayerCollider" entry shrinks every scale axis by 0.2.
 */
using UnityEngine;

public class DesertBallBehaviour : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("PlayerCollider"))
            transform.localScale -= Vector3.one / 5f;
    }
}
