/*
 * Drives the ocean material's wave time and parameters each frame, and reproduces one sine wave on
 * the CPU so an object can ride the surface. SyncToSurface snaps an object-space anchor to the
 * vertex grid and picks a triangle made of the nearest vertex and two neighbours. It blends the
 * wave heights at the triangle's corners with barycentric weights to get a height, and blends
 * finite-difference slopes to get a surface normal. The result is written back into the passed
 * TransformationState in world space. The time field advanced in Update keeps the CPU wave in
 * phase with the shader.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanShaderController : MonoBehaviour {

    public float objectSpaceVertexDistance;
    public float frequencyA;
    public float frequencyB;
    public float amplitudeA;
    public float amplitudeB;
    public Texture2D shorelines;
    private float time;

    // Use this for initialization
    void Start() {

    }

    public void SyncToSurface(ref TransformationState go) {
        // Find the given position in object space
        Vector3 oceanObjectSpaceCoordinate = go.anchorPosition;

        // Gets the four point around the input position
        // Those are the point that are directly to the left, right, up and down of the input position
        Vector3 closestVertex = Vector3.zero;
        // Rounds to the nearest grid vertex: spacing 2 and anchor (3.4, 1.2) give x = round(1.7) *
        // 2 = 4 and z = round(0.6) * 2 = 2, so the vertex is (4, 0, 2).
        closestVertex.x = (Mathf.Round(oceanObjectSpaceCoordinate.x / objectSpaceVertexDistance)) * objectSpaceVertexDistance;
        closestVertex.z = (Mathf.Round(oceanObjectSpaceCoordinate.z / objectSpaceVertexDistance)) * objectSpaceVertexDistance;

        Vector3 diffDir = oceanObjectSpaceCoordinate - closestVertex;
        // The direction from the closesvVertex to the oceanObjectSpaceCoordinate is calculated to be able to determine which points to use for the interpolation
        float angle = Mathf.Atan2(diffDir.z, diffDir.x);

        // Add the closest vertex first
        List<Vector3> oceanMeshPositions = new List<Vector3>();
        oceanMeshPositions.Add(closestVertex);

        Vector2 direction1 = Vector2.zero;
        Vector2 direction2 = Vector2.zero;

        // The angle of the anchor around that vertex picks the two neighbour offsets. Continuing
        // the example, diffDir is (-0.6, -0.8) and atan2 gives about -2.21, which is below -PI/2
        // but above -3PI/4. The offsets are therefore (0,-1) and (-1,-1), so the neighbours are
        // (4, 0) and (2, 0) in x,z.
        if (angle > Mathf.PI / 2) {
            direction1.x = -1;
            direction1.y = 0;

            direction2.x = 0;
            direction2.y = 1;
        } else if (angle > Mathf.PI / 4) {
            direction1.x = 0;
            direction1.y = 1;

            direction2.x = 1;
            direction2.y = 1;
        } else if (angle > 0) {
            direction1.x = 1;
            direction1.y = 1;

            direction2.x = 1;
            direction2.y = 0;
        } else if (angle > -Mathf.PI / 2.0f) {
            direction1.x = 1;
            direction1.y = 0;

            direction2.x = 0;
            direction2.y = -1;
        } else if (angle > -Mathf.PI / 4 * 3.0f) {
            direction1.x = 0;
            direction1.y = -1;

            direction2.x = -1;
            direction2.y = -1;
        } else {
            direction1.x = -1;
            direction1.y = -1;

            direction2.x = -1;
            direction2.y = 0;
        }

        Vector3 point1 = closestVertex;
        Vector3 point2 = closestVertex;

        point1.x = point1.x + (objectSpaceVertexDistance * direction1.x);
        point1.z = point1.z + (objectSpaceVertexDistance * direction1.y);

        point2.x = point2.x + (objectSpaceVertexDistance * direction2.x);
        point2.z = point2.z + (objectSpaceVertexDistance * direction2.y);

        oceanMeshPositions.Add(point1);
        oceanMeshPositions.Add(point2);

        // Calculate the interpolated displacement
        Vector3 referencePoint = oceanObjectSpaceCoordinate;

        float displacement = 0;
        Vector3 rotation = Vector3.zero;

        InterpolatedDisplacement(oceanObjectSpaceCoordinate, oceanMeshPositions, ref displacement, ref rotation);

        referencePoint.y += displacement;


        // The height is added in object space before converting, so the ocean transform's scale
        // and rotation also apply to the wave offset.
        referencePoint = this.transform.localToWorldMatrix.MultiplyPoint(referencePoint);
        go.position = referencePoint;
        go.rotation = rotation;
    }

    private void InterpolatedDisplacement(Vector3 oceanObjectSpaceCoordinate, List<Vector3> oceanMeshPositions, ref float displacement, ref Vector3 rotation) {
        oceanObjectSpaceCoordinate.y = 0;
        float raw = 0;

        float displacement1 = 0;
        float displacement2 = 0;
        float displacement3 = 0;

        float alpha = 0, beta = 0, gamma = 0;
        float value1, value2, value3;

        Vector2 A = new Vector2(oceanMeshPositions[0].x, oceanMeshPositions[0].z);
        Vector2 B = new Vector2(oceanMeshPositions[1].x, oceanMeshPositions[1].z);
        Vector2 C = new Vector2(oceanMeshPositions[2].x, oceanMeshPositions[2].z);
        Vector2 P = new Vector2(oceanObjectSpaceCoordinate.x, oceanObjectSpaceCoordinate.z);

        // The three weights come back via ref as beta, gamma and alpha. They are paired with
        // corners A, B and C in that order, both for the height here and for the slope blend.
        Geometry.Barycentric(A, B, C, P, ref beta, ref gamma, ref alpha);

        value1 = ShaderDisplacement(oceanMeshPositions[0], true);
        value2 = ShaderDisplacement(oceanMeshPositions[1], true);
        value3 = ShaderDisplacement(oceanMeshPositions[2], true);

        displacement1 = value1 * beta;
        displacement2 = value2 * gamma;
        displacement3 = value3 * alpha;


        raw = displacement1 + displacement2 + displacement3;

        InterpolatedRotation(ref rotation, oceanMeshPositions, beta, gamma, alpha);

        displacement = raw;
    }

    private void InterpolatedRotation(ref Vector3 rotation, List<Vector3> oceanMeshPositions, float u, float v, float w) {
        float[] diffx = new float[3];
        float[] diffz = new float[3];
        // Each corner is sampled a step of 1% of the vertex spacing to either side; the difference
        // spans twice that step and is left unscaled.
        float diff = 0.01f * objectSpaceVertexDistance;
        for (int i = 0; i < 3; i++) {
            Vector3 temp1 = oceanMeshPositions[i];
            Vector3 temp2 = oceanMeshPositions[i];

            temp1.x += diff;
            temp2.x -= diff;


            diffx[i] = ShaderDisplacement(temp1, true) - ShaderDisplacement(temp2, true);

        }

        float rotX = diffx[0] * u + diffx[1] * v + diffx[2] * w;

        for (int i = 0; i < 3; i++) {
            Vector3 temp1 = oceanMeshPositions[i];
            Vector3 temp2 = oceanMeshPositions[i];

            temp1.z += diff;
            temp2.z -= diff;


            diffz[i] = ShaderDisplacement(temp1, true) - ShaderDisplacement(temp2, true);
        }

        float rotY = diffz[0] * u + diffz[1] * v + diffz[2] * w;

        // Crossing the x tangent (d, rotX, 0) with the z tangent (0, rotY, d) gives (rotX*d, -d²,
        // rotY*d). Negating it makes the y part +d², so the result points up like a surface
        // normal.
        Vector3 V = Vector3.Cross(new Vector3(diff, rotX, 0), new Vector3(0, rotY, diff));
        V.Scale(new Vector3(-1, -1, -1));

        rotation = V;
    }

    private float ShaderDisplacement(Vector3 oceanModelSpace, bool simplified = true) {
        float constant_thing = 1.0f;
        float sum = 0.0f;

        // Only the B wave is evaluated: amplitudeB * sin(frequencyB * (x + z) + time). For
        // example, amplitude 0.5, frequency 1, x + z = 0 and time PI/2 give 0.5.
        sum += amplitudeB * Mathf.Sin((frequencyB * (oceanModelSpace.x + oceanModelSpace.z)) + TimeForShader());

        return sum * constant_thing;
    }

    private float TimeForShader() {
        return time;
    }

    void Update() {
        // Smoothed frame time is accumulated, and the same value goes to the shader as _t, so the
        // CPU wave and the rendered wave share a phase.
        time += Time.smoothDeltaTime;

        transform.renderer.material.SetFloat("_t", TimeForShader());

        transform.renderer.material.SetFloat("freqA", frequencyA);
        transform.renderer.material.SetFloat("freqB", frequencyB);
        transform.renderer.material.SetFloat("amplitudeA", amplitudeA);
        transform.renderer.material.SetFloat("amplitudeB", amplitudeB);
    }

}
