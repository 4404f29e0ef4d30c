/*
 * Each physics step pins this object one unit below its parent and turns that movement into extra
 * rigidbody velocity.
 */
using UnityEngine;

public class Body : MonoBehaviour
{
    public Rigidbody2D rb;
    private Vector3 lastPosition;

    public float speed_x = 1f;
    public float speed_y = 1f;

    void Start()
    {
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        transform.position = transform.parent.position - Vector3.up;

        Vector2 vel = transform.position - lastPosition;
        lastPosition = transform.position;

        // Velocity is added, not set: a 0.5 step with deltaTime 0.02 and speed 1 adds 0.01.
        rb.velocity += new Vector2(vel.x * Time.deltaTime * speed_x, vel.y * Time.deltaTime * speed_y);

        Debug.Log(rb.velocity.x + "; " + rb.velocity.y);
    }
}
