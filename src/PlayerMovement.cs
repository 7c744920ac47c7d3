/*
 * Sets the Rigidbody velocity from raw input each frame, or zero when canMove is false, and keeps
 * the last non-zero direction for shooting.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Vector3 currentDir;
    public Vector3 previousDir;

    public float playerSpeed = 4f;

    Rigidbody rb;

    public bool canMove = true;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        float xDir = Input.GetAxisRaw("Horizontal");
        float yDir = Input.GetAxisRaw("Vertical");

        if (xDir != 0 || yDir != 0) {
            previousDir = new Vector3(xDir, yDir, 0);
            previousDir.Normalize();
        }
        currentDir = new Vector3(xDir, yDir, 0);
        // Normalizing keeps diagonals at playerSpeed, e.g. input (1, 1) becomes about (0.707,
        // 0.707).
        currentDir.Normalize();
        if (canMove) {
            rb.velocity = currentDir * playerSpeed;
        }
        else {
            rb.velocity = Vector3.zero;
        }
    }

    public Vector3 getShootingDir() {
        return previousDir;
    }
}
