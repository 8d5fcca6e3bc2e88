using UnityEngine;

public class Billboard : MonoBehaviour
{

    Camera mainCamera;
    public SpriteRenderer sprite;
    // Use this for initialization
    void Start()
    {
        mainCamera = Camera.main;
        sprite = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Matches the camera rotation instead of pointing at the camera, so every sprite faces the
        // same way.
        transform.LookAt(transform.position + mainCamera.transform.rotation * Vector3.forward, mainCamera.transform.rotation * Vector3.up);
    }
}
