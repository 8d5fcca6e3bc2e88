using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Distance Between Center Point and Outer Point: 120.0391
/// Angular Diameter: 1718.245728
/// 
/// Possible sources:
/// http://answers.unity3d.com/questions/1010523/drawing-a-3d-circle-without-gizmos.html
/// http://stackoverflow.com/questions/3372193/split-a-circle-into-equal-sections-geometry
/// https://www.youtube.com/watch?v=UmoH8UR5UfM
/// </summary>
public class CircleMaker : MonoBehaviour
{
    public string thisRingName;

    [Serializable]
    public class SegmentPointData
    {
        public string name;
        public Vector3 segmentCenterPos;
        public Vector3 pointingVector;

        public int segmentNumber;

        public SegmentPointData()
        {
            this.name = "Segment_";
            this.segmentCenterPos = new Vector3();
            this.pointingVector = new Vector3();
            this.segmentNumber = 0;
        }
    }
    [Serializable]
    public class PointData
    {
        public string name;
        public Vector3 pointPosition;

        public int pointNumber;

        public PointData()
        {
            this.name = "PointData_";
            this.pointPosition = new Vector3();
            this.pointNumber = 0;
        }
    }
    [Serializable]
    public class ColorsToUse
    {
        public string name;
        public Material material;
        public int colorNum;
    }

    List<GameObject> segmentObjectsList = new List<GameObject>();
    public List<GameObject> finalRingPieces = new List<GameObject>();
    public List<List<GameObject>> subGroupLists = new List<List<GameObject>>();

    List<SegmentPointData> segmentPointDataList = new List<SegmentPointData>();
    List<PointData> outerPointDataList = new List<PointData>();
    List<PointData> innerPointDataList = new List<PointData>();

    public List<string> colorApplicationOrder = new List<string>();

    private float distanceBetweenInnerPoints;
    private float distanceBetweenOuterPoints;
    private float distanceBetweenSegmentPoints;
    private float distanceBetweenInnerAndOuterPoints;

    public bool isSimpleShape;
    public bool makeFullyEnclosedMesh;

    public int numberOfSegments;
    private float outerCircleRadius;
    public float actualRadius;
    private float innerCircleRadius;
    //The diameter of the mesh. How thick the mesh is, how far it is from the other circles inner radius. Also how tall and how little cubes are since they get clamped to this value.
    public int circleHeight;
    //the width of each segment piece along the Z axis
    public float circleZDepth;

    public ColorsToUse[] colorOptions;
    public GameObject segmentObject;

    private Transform centerTrans;
    public int currentColor;

    public RotateObject circleRotationScriptReference;

    //not for circle maker use but just for determining if the ring sizes mean that the color count will eventually max over the end of the list maximum and is needed for the awareness script to be able to blend from last index to first index of color list
    [HideInInspector]
    public int colorCountForAwarenessScript;

    public float simpleShapeSizeMulti = 1f;

    public PhysicMaterial physMaterialForSegmentCollider;
    public GameObject circleMakersPublicRing;
    public int subListSegmentSize;
    public int rotationScriptDir;
    public int rotationScriptSpeed;

    public bool makeSliverSegments;

    public int minimumSliverSize;
    public int maximumSliverSize;

    public bool shouldRotScriptChangeDirOnHit;
    void Awake()
    {
        // The band spans actualRadius ± circleHeight, for example radius 10 and height 2 gives
        // inner 8 and outer 12.
        outerCircleRadius = actualRadius + circleHeight;
        innerCircleRadius = actualRadius - circleHeight;
        centerTrans = gameObject.transform;
        // Order matters: the point lists must be filled before the distances are measured and the
        // segments are built from them.
        GetSegmentCirclePoints();
        GetInnerPoints();
        GetOuterPoints();
        GetSegmentXAxisDistances();
        MakeSegmentPiece();
    }

    void GetSegmentCirclePoints()
    {
        float x, y;
        float z = centerTrans.position.z;

        float angle = 0f;

        // Angles start at the top, since sin gives x and cos gives y, and step clockwise by
        // 360/numberOfSegments, for example 9 degrees for 40 segments.
        for (int i = 0; i < numberOfSegments; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * actualRadius + centerTrans.position.x;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * actualRadius + centerTrans.position.y;

            SegmentPointData segmentPointData = new SegmentPointData();
            segmentPointData.name += i.ToString();
            segmentPointData.segmentCenterPos = new Vector3(x, y, z);

            segmentPointData.pointingVector = segmentPointData.segmentCenterPos - centerTrans.position;
            
            segmentPointData.segmentNumber = i;

            segmentPointDataList.Add(segmentPointData);

            angle += 360f / numberOfSegments;
        }
    }
    public void GetOuterPoints()
    {
        float x, y;
        float z = centerTrans.position.z;

        float angle = 0f;

        for (int i = 0; i < numberOfSegments; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * outerCircleRadius + centerTrans.position.x;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * outerCircleRadius + centerTrans.position.y;

            PointData outerPointData = new PointData();
            outerPointData.name += "Outer" + i.ToString();
            outerPointData.pointPosition = new Vector3(x, y, z);
            outerPointData.pointNumber = i;

            outerPointDataList.Add(outerPointData);

            angle += 360f / numberOfSegments;
        }
    }
    public void GetInnerPoints()
    {
        float x, y;
        float z = centerTrans.position.z;

        float angle = 0f;

        for (int i = 0; i < numberOfSegments; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * innerCircleRadius + centerTrans.position.x;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * innerCircleRadius + centerTrans.position.y;

            PointData innerPointData = new PointData();
            innerPointData.name += "Inner" + i.ToString();
            innerPointData.pointPosition = new Vector3(x, y, z);
            innerPointData.pointNumber = i;

            innerPointDataList.Add(innerPointData);

            angle += 360f / numberOfSegments;
        }
    }
    public void GetSegmentXAxisDistances()
    {
        // Takes the arc between the first two points as the segment width, which needs at least
        // two segments or the indexing fails.
        distanceBetweenOuterPoints = SphericalDistance(outerPointDataList[0].pointPosition, outerPointDataList[1].pointPosition, outerCircleRadius);
        distanceBetweenInnerPoints = SphericalDistance(innerPointDataList[0].pointPosition, innerPointDataList[1].pointPosition, innerCircleRadius);
        distanceBetweenSegmentPoints = SphericalDistance(segmentPointDataList[0].segmentCenterPos, segmentPointDataList[1].segmentCenterPos, actualRadius);

        //This also works as the mesh y length and the mesh x long side length
        distanceBetweenInnerAndOuterPoints = Vector3.Distance(outerPointDataList[0].pointPosition, innerPointDataList[0].pointPosition);
    }

    public float SphericalDistance(Vector3 position1, Vector3 position2, float radius)
    {
        // Angle between the two directions from the ring centre times radius, for example 90
        // degrees at radius 10 gives about 15.7.
        float myAngle = Mathf.Acos(Vector3.Dot((position1 - centerTrans.position).normalized, (position2 - centerTrans.position).normalized));
        return myAngle * radius;
    }
    /// <summary>
    /// Meshes made with 4 vertices I can do the things with. I can make it an enclosed mesh which means that the outer edges of each segment piece belong to their own mesh rather than two 
    /// pieces using the same oute edge for example (parent cube for segment piece before splitting and making a top mesh and a bottom mesh to allow for the length of the cubes to be the same,
    /// but still rotated)
    /// </summary>
    public void MakeSegmentPiece()
    {
        for (int i = 0; i < numberOfSegments; i++)
        {
            GameObject temp = Instantiate(segmentObject, segmentPointDataList[i].segmentCenterPos, Quaternion.identity);
            // Points the local up axis outward from the centre so the mesh Y axis runs across the
            // band.
            temp.transform.up = temp.transform.position - centerTrans.position;
            CreateMeshSegment cr = temp.GetComponent<CreateMeshSegment>();
            if(isSimpleShape == false)
            {
                // The bottom edge takes the inner arc and the top the outer one, so adjacent
                // pieces meet as a wedge.
                cr.shape_X_Btm = distanceBetweenInnerPoints;
                cr.shape_X_Top = distanceBetweenOuterPoints;
            }
            else
            {
                float newLength = distanceBetweenSegmentPoints * simpleShapeSizeMulti;
                cr.shape_X_Btm = newLength;
                cr.shape_X_Top = newLength;
            }
            if(makeFullyEnclosedMesh == true)
                cr.createFullyEnclosedMesh = true;
            else
                cr.createFullyEnclosedMesh = false;

            cr.shape_Y = distanceBetweenInnerAndOuterPoints;
            cr.shape_Z = circleZDepth;
            cr.mat = colorOptions[0].material;
            cr.CreateSegment();

            segmentObjectsList.Add(temp);
        }

        MakeSubLists();
    }
    /// <summary>
    /// if there are 4 colors and numberOfSegments is 32 then that means subSegmentListSize should be 9 or 10 (32/4 = 8) but then we have to get the remainder to add to the end list, then i could properly check each list to make sure they are more than 0 or whatever but that really doesn't have to happen since the remainder almost always ends up in the last list and it is usually larger than the previous lists besides the last one. Alsoi kind of just want to play with the weirdness of what would happen if the remainder didn't end up that way like if it was a short ring.
    /// 
    /// </summary>
    public void MakeSubLists()
    {
        if(makeSliverSegments == true)
        {
            // The random split gives groups of varying size between minimumSliverSize and
            // maximumSliverSize; the fixed split uses CheckSubListSizeInt.
            subGroupLists = CustomExtensionMethods.DivideListRandomly(segmentObjectsList, minimumSliverSize, maximumSliverSize);
        }
        else
        {
            subGroupLists = CustomExtensionMethods.DivideList(segmentObjectsList, CheckSubListSizeInt());
        }

        //get plane and combine from subGroupLists
        for(int i =0 ; i < subGroupLists.Count; i++)
        {
            GroupSubListMeshesAndSetupRigidBodies(subGroupLists[i], i);
        }

        FinalizeRingWork();
    }

    public int CheckSubListSizeInt()
    {
        // Integer division happens before RoundToInt, so the remainder is added on; for example 32
        // segments with 3 gives 10 + 2 = 12 per group.
        int checkedInt = Mathf.Clamp(subListSegmentSize, 1, colorOptions.Length);
        int finalSegmentsInSubList = Mathf.RoundToInt(numberOfSegments / checkedInt);
        finalSegmentsInSubList += (numberOfSegments % checkedInt);
        return finalSegmentsInSubList;

    }

    public void GroupSubListMeshesAndSetupRigidBodies(List<GameObject> subGroupList, int groupIndex)
    {
        //cycle through colors
        if (currentColor < (colorOptions.Length - 1))
        {
            currentColor++;
            // Counts without wrapping so the awareness script can tell when the colours ran past
            // the end of the list.
            colorCountForAwarenessScript++;
        }
        else
        {
            currentColor = 0;
            colorCountForAwarenessScript++;
        }

        GameObject thisGroupGO = new GameObject();
        thisGroupGO.name = "GroupPiece" + groupIndex.ToString();
        
        Rigidbody thisGroupRB = thisGroupGO.AddComponent<Rigidbody>();

        thisGroupRB.isKinematic = true;
        thisGroupRB.useGravity = false;
        thisGroupRB.collisionDetectionMode = CollisionDetectionMode.Continuous;


        for (int i = 0; i < subGroupList.Count; i ++)
        {
            subGroupList[i].transform.SetParent(thisGroupGO.transform);
        }

        SegmentColorGroupAndCombine colorCombineScript = thisGroupGO.AddComponent<SegmentColorGroupAndCombine>();
        GameObject go = colorCombineScript.CombineCircleSegments(thisGroupGO, colorOptions[currentColor].material, physMaterialForSegmentCollider);
        
        finalRingPieces.Add(go);

        // Records the colour name in group order, in step with finalRingPieces.
        colorApplicationOrder.Add(colorOptions[currentColor].material.name);
        
        // The combine component is removed after 5 seconds, once the combined object has been
        // returned.
        Destroy(colorCombineScript, 5f);
    }

    public void FinalizeRingWork()
    {
        GameObject ringGO = new GameObject();
        ringGO.name = "Ring_" + thisRingName;
        ringGO.transform.position = centerTrans.position;

        for (int i = 0; i < finalRingPieces.Count; i++)
        {
            finalRingPieces[i].transform.SetParent(ringGO.transform);
        }

        

        RotateObject rotScript = ringGO.AddComponent<RotateObject>();
        // Rotation is set up on the parent, so all group pieces turn together.
        rotScript.SetupAndStartRing(rotationScriptDir, rotationScriptSpeed, shouldRotScriptChangeDirOnHit);
        circleRotationScriptReference = rotScript;

        if(RingAwarenessController.Instance != null)
        {
            RingAwarenessController.Instance.rotationScriptsForRings.Add(rotScript);
            RingAwarenessController.Instance.rotationScriptsForRingsGameObject.Add(ringGO);
        }

        circleMakersPublicRing = ringGO;
    }
}
