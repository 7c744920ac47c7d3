using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// Follows in FixedUpdate, keeping the camera's own z so it stays in front of the 2D scene.
    /// </summary>
    void FixedUpdate(){
        transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
    }
}
