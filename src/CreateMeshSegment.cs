using UnityEngine;

public class CreateMeshSegment : MonoBehaviour
{

    public GameObject shapesEmpty;

    public float shape_X_Top;
    public float shape_X_Btm;
    public float shape_Y;
    public float shape_Z;

    public Material mat;
    public bool createFullyEnclosedMesh;

    public void CreateSegment()
    {
        // Assumes shapesEmpty has no MeshFilter or MeshRenderer yet; a second call would add
        // duplicates.
        MeshFilter mf = shapesEmpty.AddComponent<MeshFilter>();
        Mesh mesh = mf.mesh;

        MeshRenderer mr = shapesEmpty.AddComponent<MeshRenderer>();
        mr.material = mat;

        mesh.Clear();

        // A box centred on the origin whose bottom and top X widths can differ, so it tapers into
        // a trapezoid.
        Vector3 side_BtmLeft = new Vector3(-shape_X_Btm * 0.5f, -shape_Y * 0.5f, shape_Z * 0.5f);
        Vector3 side_BtmRight = new Vector3(shape_X_Btm * 0.5f, -shape_Y * 0.5f, shape_Z * 0.5f);
        Vector3 side_BtmRightBack = new Vector3(shape_X_Btm * 0.5f, -shape_Y * 0.5f, -shape_Z * 0.5f);
        Vector3 side_BtmLeftBack = new Vector3(-shape_X_Btm * 0.5f, -shape_Y * 0.5f, -shape_Z * 0.5f);
        Vector3 side_TopLeft = new Vector3(-shape_X_Top * 0.5f, shape_Y * 0.5f, shape_Z * 0.5f);
        Vector3 side_TopRight = new Vector3(shape_X_Top * 0.5f, shape_Y * 0.5f, shape_Z * 0.5f);
        Vector3 side_TopRightBack = new Vector3(shape_X_Top * 0.5f, shape_Y * 0.5f, -shape_Z * 0.5f);
        Vector3 side_TopLeftBack = new Vector3(-shape_X_Top * 0.5f, shape_Y * 0.5f, -shape_Z * 0.5f);

        // Six faces of four vertices each, not shared, so each face gets its own normals and UVs;
        // the index groups below rely on this order.
        Vector3[] vertices = new Vector3[]
        {
            side_BtmLeft,
            side_BtmRight,
            side_BtmRightBack,
            side_BtmLeftBack,
            side_TopLeftBack,   
            side_TopLeft,

            side_BtmLeft,
            side_BtmLeftBack,
            side_TopLeft,
            side_TopRight,
            side_BtmRight,
            side_BtmLeft,

            side_TopRightBack,
            side_TopLeftBack,
            side_BtmLeftBack,
            side_BtmRightBack,
            side_TopRight,
            side_TopRightBack,

            side_BtmRightBack,
            side_BtmRight,
            side_TopLeftBack,
            side_TopRightBack,
            side_TopRight,
            side_TopLeft

        };

        Vector3 up = Vector3.up;
        Vector3 down = Vector3.down;
        Vector3 front = Vector3.forward;
        Vector3 back = Vector3.back;
        Vector3 left = Vector3.left;
        Vector3 right = Vector3.right;

        Vector3[] normals = new Vector3[]
        {
            down, 
            down,
            down, 
            down,
            left, 
            left,
            left, 
            left,            
            front,
            front,
            front,
            front,            
            back, 
            back,
            back,
            back,            
            right,
            right,
            right,
            right,            
            up,   
            up,
            up,   
            up
        };
        Vector2 _00 = new Vector2(0f, 0f);
        Vector2 _10 = new Vector2(1f, 0f);
        Vector2 _01 = new Vector2(0f, 1f);
        Vector2 _11 = new Vector2(1f, 1f);

        Vector2[] uv = new Vector2[]
        {
            _11, _01, _00, _10,
            _11, _01, _00, _10,
            _11, _01, _00, _10,
            _11, _01, _00, _10,
            _11, _01, _00, _10,
            _11, _01, _00, _10
        };
        int[] triangles;

        //if true it is making a mesh that has inner tris and then also has the outer mesh tris((top or bottom)
        //if not true it would be for a top and for a bottom as the whole segment was split up into two pieces for an easier fit when there are larger circumferences for a ring to have less vertices 
        //if shape is complex mesh shapes seems to make no difference
        if (createFullyEnclosedMesh == true)
        {
        triangles = new int[]
        {  //top mesh section
            3, 1, 0,
            3, 2, 1,
            //bottom mesh section
            7, 5, 4,
            7, 6, 5,
            //outer back mesh piece
            11, 9, 8,
            11, 10, 9,

            //outer forward mesh piece
            15, 13, 12,
            15, 14, 13,
            //outer right mesh section
            19, 17, 16,
            19, 18, 17,
            //outer left mesh section
            23, 21, 20,
            23, 22, 21
        };
        }
        else
        {
            triangles = new int[]
            {  //top mesh section
            3, 1, 0,
            3, 2, 1,
           
            //outer back mesh piece
            11, 9, 8,
            11, 10, 9,
            //outer forward mesh piece
            15, 13, 12,
            15, 14, 13,
            //outer left mesh section
            23, 21, 20,
            23, 22, 21
            };
        }
        


        // Vertices must be assigned before triangles, because Unity checks the indices against the
        // current vertex count.
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();

    }
}
