using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merges the segment meshes of one colour group into a single piece under the group, named
/// "NewGroupedSegment_" and tagged with the colour's material name, so BallCollision can match
/// the ball's colour against it.
/// </summary>
public class SegmentColorGroupAndCombine : MonoBehaviour
{
    public GameObject CombineCircleSegments(GameObject group, Material material, PhysicMaterial physicMaterial)
    {
        Transform groupTrans = group.transform;
        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();

        // Each segment's vertices are moved into the group's space before the segment goes.
        foreach (MeshFilter filter in group.GetComponentsInChildren<MeshFilter>())
        {
            Mesh mesh = filter.mesh;
            int offset = vertices.Count;
            Quaternion toGroup = Quaternion.Inverse(groupTrans.rotation) * filter.transform.rotation;
            foreach (Vector3 v in mesh.vertices)
                vertices.Add(groupTrans.InverseTransformPoint(filter.transform.TransformPoint(v)));
            foreach (Vector3 n in mesh.normals)
                normals.Add(toGroup * n);
            uv.AddRange(mesh.uv);
            foreach (int t in mesh.triangles)
                triangles.Add(offset + t);
        }
        for (int i = 0; i < groupTrans.childCount; i++)
        {
            Destroy(groupTrans.GetChild(i).gameObject);
        }

        Mesh combined = new Mesh();
        combined.vertices = vertices.ToArray();
        combined.normals = normals.ToArray();
        combined.uv = uv.ToArray();
        combined.triangles = triangles.ToArray();
        combined.RecalculateBounds();

        GameObject piece = new GameObject("NewGroupedSegment_");
        piece.tag = material.name;
        piece.transform.SetParent(groupTrans, false);
        piece.AddComponent<MeshFilter>().mesh = combined;
        piece.AddComponent<MeshRenderer>().sharedMaterial = material;
        MeshCollider pieceCollider = piece.AddComponent<MeshCollider>();
        pieceCollider.sharedMesh = combined;
        pieceCollider.material = physicMaterial;

        return group;
    }
}
