/*
 * Logs the tag of each object colliding with this one, then a fixed marker string.
 */
using UnityEngine;

public class IntersectionController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log(collision.gameObject.tag);
        Debug.Log("AAA");
    }

}
