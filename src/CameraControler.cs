/*
 * Each physics step moves the camera part of the way toward the player's x and y, keeping its own
 * depth.
 */
using UnityEngine;

public class CameraControler : MonoBehaviour {

    public Transform player;
    public float speed = 30f;

    void Start()
    {

    }

    void FixedUpdate ()
    {
        transform.position = Vector3.Lerp(transform.position, new Vector3(player.position.x, player.position.y, transform.position.z), Time.deltaTime * speed);
    }
}
