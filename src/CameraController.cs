using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float speed;
    public GameObject player;

    private Vector3 newPos;

    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Eases toward the player by a frame-rate-scaled fraction each frame; z stays at -10 so
        // the camera sits in front of the 2D scene.
        newPos = Vector3.Lerp(transform.position, player.transform.position, speed * Time.deltaTime);
        newPos.z = -10;
        transform.position = newPos;   
    }
}
