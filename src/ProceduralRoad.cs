using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guarantees the MeshFilter and MeshRenderer that Start fetches with GetComponent.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class ProceduralRoad : MonoBehaviour {
    
    Transform[] objects; //This will populate with spawned objects between our points
    Transform[] objectSub_Points; //This will populate with the Mesh Vertices

    public float rotation; //Our straight path rotation

    public GameObject subPoint_Obj; //This will serve as our within our gameobject as our Vertice points
    public Transform obj; //This is the object that will be moved
    public Material mat; //Our material that will use our generated uv sets
    /// <summary>
    /// Number of vertices across the road per piece. The UV layout in Start groups vertices by
    /// this number.
    /// </summary>
    public int subPointAmount; //The amounts of points we want splline

    Mesh mesh; //Our mesh

    Vector3[] vertices;
    Vector2[] uv;

    public List<Transform> controlPointsList = new List<Transform>(); //All of our control point data
    public bool isLooping = true; //Make it so there is two more control points to loop the track.
    /// <summary>
    /// Number of pieces spawned per span between two control points. It is also the number of line
    /// steps per span in the gizmos.
    /// </summary>
    public int SEGMENT_COUNT;


    // Use this for initialization
    void Start()
    {

        // The control point list must keep this count after Start, because PlaceObjectsOnSpline
        // indexes objects by i * SEGMENT_COUNT + j.
        int objectAmounts = controlPointsList.Count * SEGMENT_COUNT; //Our total object amount to spawn

        // There is one row of subPointAmount slots per piece, plus one extra row at the end that
        // the last strip of triangles connects to.
        objectSub_Points = new Transform[(objectAmounts * subPointAmount) + subPointAmount]; //Create a layout of subpoints to create our mesh shape
        objects = new Transform[objectAmounts]; //Our total amount of moving objects
        vertices = new Vector3[objectSub_Points.Length]; //Of vertices from subpoints
        uv = new Vector2[vertices.Length];

        for (int i = 0; i < objectAmounts; i++)
        {
            objects[i] = Instantiate(obj); //Spawn a copy of our transform
            
            //This will creates a bunch of subpoints per object our in our list

            for (int j = 0; j <= (subPointAmount - 1); j++){

                GameObject subObj = ((GameObject)Instantiate(subPoint_Obj, objects[i].position, Quaternion.identity));
                objectSub_Points[j + (i * subPointAmount)] = subObj.transform; //Instantiate a copy and set obj position transform

                subObj.transform.SetParent(objects[i]); //Set subpoints to move with our stored objects position

                // Subpoint j sits at local x = -(j + 1), so three subpoints lie at -1, -2 and -3,
                // one unit apart along the piece's sideways axis.
                subObj.transform.localPosition = new Vector3( (-j - 1), 0.0f, 0.0f ); //Changes our subpoints position based on our parent object
            }

            // Points the extra end row at the first piece's subpoints, so the last strip of
            // triangles joins back to the start.
            for (int j = 1; j <= subPointAmount; j++)
				objectSub_Points[objectSub_Points.Length-j] = objectSub_Points[subPointAmount-j];

        }

        // The new mesh goes to the filter and is also kept in mesh, so later vertex updates change
        // what is drawn.
        mesh = GetComponent<MeshFilter>().sharedMesh = new Mesh(); //Grab our mesh filter object and call our mesh, set it as the mesh object right away
        mesh.name = "Procedural Road"; //Name our bad boy

        //Create Triangles

        int[] triangles = new int[objectAmounts * (subPointAmount - 1) * 6];
        int t = 0;

        for (int j = 0; j < (subPointAmount-1); j++){

            for (int i = 0; i < objectAmounts; i++){

                // Two triangles form the quad between this piece's row and the next row. With
                // subPointAmount 3, piece 0 and column 0 give 0,1,3 and 3,1,4.
                int currentFace = (i * subPointAmount) + j;
                triangles[t] = currentFace;
                triangles[t+1] = currentFace+1;
                triangles[t+2] = currentFace+subPointAmount;
                triangles[t+3] = currentFace+subPointAmount;
                triangles[t+4] = currentFace+1;
                triangles[t+5] = currentFace+subPointAmount+1;

                t=t+6;

            }
        }
            
        //Create a uv map (Woah, intensitve)

        mesh.vertices = vertices;
        // Vertices are assigned first, since Unity rejects triangle indices beyond the current
        // vertex count.
        mesh.triangles = triangles;
        
        // Every piece spawns at obj's position, so all rows coincide until the first Update
        // spreads them along the curve.
        UpdateVertices(); //Update our vertex coordinates

        // u advances by 1/count per group of subPointAmount vertices, and v steps evenly from 0
        // to 1 within the group. With 4 control points and 3 subpoints, i = 7 gives (0.5, 0.5).
        for (int i = 0; i < objectSub_Points.Length; i++)
        {
            //u,v.  v = forward.  u = left.
            //Floor is rounding down to an int.  2.0 turns to 2.  3.9 turns to 3.  4.0001 turns to 4

            Vector2 tempUV = new Vector2( Mathf.Floor(i / (float)subPointAmount) / controlPointsList.Count, (i % subPointAmount) / (subPointAmount - 1.0f) ); //Interesting
            // Passing the subpoint as context highlights it when the entry is selected in the
            // Console.
            Debug.Log(tempUV, objectSub_Points[i]); //Checking to see if the subpoints correspond the mesh object points
            uv[i] = tempUV;
        }

        mesh.uv = uv; //Set our uv

        //Finalize and set our materials

        GetComponent<MeshRenderer>().sharedMaterial = mat;

    }//End of Start

    void Update()
    {
        // Pieces move first so that UpdateVertices reads this frame's subpoint positions.
        PlaceObjectsOnSpline(); //Consistently update how the puzzle road generator moves
        UpdateVertices(); //Update our vertices
    }

    void OnDrawGizmos()
    {

        for (int i = 0; i < controlPointsList.Count; i++) //Collecting our points in order
        {

            // Without looping, the first point and the last two only act as neighbours, so no
            // drawn span needs a wrapped index.
            if ( (i == 0 || i == controlPointsList.Count - 2 || i == controlPointsList.Count - 1) && !isLooping ){
                continue;
            }//End of the if

            DisplayCatmullRomSpline(i);
        }

        Gizmos.color = Color.white;
        for (int i = 0; i < controlPointsList.Count; i++) //Collecting our points in order
        {
            Gizmos.DrawWireSphere(controlPointsList[i].position, 0.3f);
        }

    }//End of OnDrawGizmos

    /// <summary>
    /// This is the polynomial form of uniform Catmull-Rom. t = 0 gives p1 and t = 1 gives p2, while
    /// p0 and p3 only shape the curve.
    /// </summary>
    Vector3 ReturnCatmullRom(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {

        Vector3 CatmullP0 = 0.5f * (2 * p1);
        Vector3 CatmullP1 = 0.5f * (p2 - p0);
        Vector3 CatmullP2 = 0.5f * ((2 * p0) - (5 * p1) + (4 * p2) - p3);
        Vector3 CatmullP3 = 0.5f * (-p0 + (3 * p1) - (3 * p2) + p3);

        //Apply with parameter t

        Vector3 catmullInterpolation = (CatmullP0 + (CatmullP1 * t) +
            (CatmullP2 * t * t) + (CatmullP3 * t * t * t));

        return catmullInterpolation;

    }//End of ReturnCatmullRom

    void DisplayCatmullRomSpline(int pos)
    {

        //p0, p1, p2, p3 catmull-rom
        //Calculates its location and translation

        Vector3 p0 = controlPointsList[ClampListPos(pos - 1)].position;
        Vector3 p1 = controlPointsList[pos].position;
        Vector3 p2 = controlPointsList[ClampListPos(pos + 1)].position;
        Vector3 p3 = controlPointsList[ClampListPos(pos + 2)].position;

        //Placing visual lines

        Vector3 lastPos = Vector3.zero;

        for (float i = 0f; i < SEGMENT_COUNT; i++) //This is visual feedback, SEGMENT_COUNT too low it will be lossy
        {
            float paramT = i / SEGMENT_COUNT; //Ensures that the line is smooth by getting a lot of precision
            Vector3 pixelInSpline = ReturnCatmullRom(paramT, p0, p1, p2, p3);

            // The comparison is exact: only i = 0 yields 0, and that step just records the start
            // point.
            if (paramT == 0.0f)
            {
                lastPos = pixelInSpline;
            } 
            else //Catmull formula for both our normals and our main spline
            {
                Gizmos.color = Color.white;
                Gizmos.DrawLine(lastPos, pixelInSpline); //Draw a line from the last pos and new position
                Gizmos.color = Color.yellow;
                Vector3 tangent = ReturnCatmullRomTangent(paramT, p0, p1, p2, p3); 
                Gizmos.DrawLine(pixelInSpline, pixelInSpline + tangent * 3);
                Gizmos.DrawSphere(pixelInSpline, 0.3f);

                lastPos = pixelInSpline; //Update to new line from old position
            }
        }

        // The loop stops before t = 1, where the curve reaches p2, so this line closes the span.
        Gizmos.DrawLine(lastPos, p2); //Fill in missing line

    }//End of DisplayCatmullRomSpline

    /// <summary>
    /// Wraps indices one step past either end. With 5 points, -1 becomes 4, 5 becomes 0 and 6
    /// becomes 1. Only offsets from -1 to +2 around a valid index are handled.
    /// </summary>
    int ClampListPos(int pos)
    {

        //Set in an if statement to return our position numbers without erroring out
        //Essentially, this checks if our position is outside the bounds of the control points
        //If so, we clamp it so the position is okay

        if (pos < 0) {
            pos = controlPointsList.Count - 1;
        }

        if (pos > controlPointsList.Count)
        {
            pos = 1;
        } 
        else if (pos > controlPointsList.Count-1)
        {
            pos = 0;
        }

        return pos;

    }//End of ClampListPos

    /// <summary>
    /// This is the derivative of ReturnCatmullRom, with its coefficients already multiplied by 2
    /// and 3, then normalized. Unity yields zero when the derivative is near zero, such as for four
    /// coincident points.
    /// </summary>
    public Vector3 ReturnCatmullRomTangent(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {

        Vector3 CatmullP1 = 0.5f * (p2 - p0);
        Vector3 CatmullP2 = 2 * p0 - 5 * p1 + 4 * p2 - p3;
        Vector3 CatmullP3 = 1.5f * (-p0 + 3 * p1 - 3 * p2 + p3);

        return (CatmullP1 + CatmullP2 * t + CatmullP3 * t * t).normalized;

    }//End of ReturnCatmullRomTangent

    void PlaceObjectsOnSpline()
    {
        
        Vector3 rotate = new Vector3(0f, 0f, rotation); //Rotate our item

        // Every control point is covered with wrapped neighbours, so the pieces always form a
        // closed loop.
        for (int i = 0; i < controlPointsList.Count; i++) //Collecting our points in order
        {
            //p0, p1, p2, p3 catmull-rom
            //Calculates its location and translation

            Vector3 p0 = controlPointsList[ClampListPos(i - 1)].position;
            Vector3 p1 = controlPointsList[i].position;
            Vector3 p2 = controlPointsList[ClampListPos(i + 1)].position;
            Vector3 p3 = controlPointsList[ClampListPos(i + 2)].position;

            //Create a moving point on our line
            //Position stored in currentPOS
            //Its rotation is based on the tangent

            for (int j = 0; j < SEGMENT_COUNT; j++)
            {
                float paramT = (float)j / (float)SEGMENT_COUNT; //Gives precision on spline
                Vector3 currentPOS = ReturnCatmullRom(paramT, p0, p1, p2, p3);
                Vector3 tangent = ReturnCatmullRomTangent(paramT, p0, p1, p2, p3);

                Transform _obj = objects[i * SEGMENT_COUNT + j]; //_obj represents the position we are trying to get, a self declaring transform based on our object, control points and segment
                _obj.position = currentPOS; //Update the position in real time
                // Facing along the tangent puts each piece's local x axis, and so its subpoint
                // row, sideways to the road.
                _obj.rotation = Quaternion.LookRotation(tangent); //Aligns our center foward vector to the direciton that the spline is going

            }

        }

    }

    void UpdateVertices()
    {

        for (int i = 0; i < objectSub_Points.Length; i++)
        {
            // Mesh vertices are in this object's local space, so the subpoints' world positions
            // are converted.
            vertices[i] = transform.InverseTransformPoint(objectSub_Points[i].position);
        }

        mesh.vertices = vertices;
        mesh.RecalculateNormals();
        // Bounds must follow the moved vertices, or culling keeps using the old box.
        mesh.RecalculateBounds();
    }
}//End of ProceduralRoad Class
