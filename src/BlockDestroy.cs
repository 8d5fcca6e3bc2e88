using UnityEngine;

public class BlockDestroy : MonoBehaviour
{

    public GameObject _SpwanPoint;
    public GameObject _SpwanPoint02;
    public GameObject _SpwanPoint03;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects tagged "BlockSpwan" are recycled; all other colliders pass through
        // untouched.
        if (other.gameObject.tag == "BlockSpwan")
        {
            // The block is moved back to the first spawn point only; the other two points are not
            // used here.
            other.transform.position = _SpwanPoint.transform.position;
            // Requires a BlockScript on the block, otherwise this throws.
            other.gameObject.GetComponent<BlockScript>().RandomBlockType();
        }
    }
}
