using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshWindowToTexture : MonoBehaviour {

    public GameObject anchor;

    private Mesh mesh;
    private Vector3[] verts;
    private Vector3[] norms;
    private Color[] textureData;
    private int textureInternalWidth;
    private int textureInternalHeight;

    public Texture2D texture;

    public Rect textureArea;

    public float windowMeshVertexSpacing;

    // Use this for initialization
    void Awake() {
        // Reading the mesh property gives this object its own mesh instance. Vertices and normals
        // are cached once here, so later updates write back into these same arrays.
        mesh = gameObject.GetComponent<MeshFilter>().mesh;
        verts = mesh.vertices;
        norms = mesh.normals;

        // GetPixels copies the whole texture once, so the texture must be readable. Later changes
        // to the texture are not seen.
        textureData = texture.GetPixels();
        textureInternalWidth = texture.width;
        textureInternalHeight = texture.height;
    }

    void Start() {
        UpdateMesh();
    }

    public void UpdateMesh() {
        // Texture should be BC4 compressed with only the displacement baked into the .r-channel (see shaders for support)
        // Only modify the normals for the mesh. In this way the mesh preservs the form of the shader. (They would be racing the
        // same animated waves if they didn't, this way only the normals are synchronized, which is extremely cutting the per-vertex
        // compute). There is of course the draw back that collision detection won't work (it is still there, but without displacement
        // the boat will likely not react correctly. However there is the possibility of accurately moving the boat along the same
        // waves as the ocean, if that is deemed to be more important than the phsyics).

        // If the mesh is to be displaced to align with the texture and this display. Replace the normals with a new
        // array of vertexes and the rebaked those. Don't forget to RecalculateNormals() after giving the mesh its
        // new verticies.

        //  *---*---*
        //  |/s/s/|/|

        // based on the image above, some normals will be baked into the texture and sampled. Others will have to
        // be derived through barycentric (sp?) coordinates.


        int normsCount = norms.Length;
        // The int cast truncates toward zero, so both -0.7 and 0.7 become 0.
        int anchorInternalX = (int)this.transform.position.x;
        int anchorInternalZ = (int)this.transform.position.z;

        // Each normal is replaced by the raw sampled RGB. It is not normalised.
        for (int i = normsCount - 1; i >= 0; i--) {
            int x = (int)verts[i].x + anchorInternalX;
            int y = (int)verts[i].z + anchorInternalZ;


            Color c = DisplacementAtWorldPosition(x, y);
            norms[i] = new Vector3(c.r, c.g, c.b);
        }

        mesh.normals = norms;
    }

    public Color DisplacementAtWorldPosition(int x, int z) {
        // This shifts coordinates so that world 0 falls on the centre of textureArea. For example,
        // with a width of 100, x = -20 becomes 30.
        x += (int)(textureArea.width * 0.5f);
        z += (int)(textureArea.height * 0.5f);

        // Both edges are excluded, so u and v stay below 1 and the index stays inside textureData.
        // Outside the area the result is black.
        if (x <= 0 || x >= textureArea.width || z <= 0 || z >= textureArea.height) {
            return Color.black;
        }

        float u = x / textureArea.width;
        float v = z / textureArea.height;

        // For example, x = 30 with a width of 100 gives u = 0.3. On a 512-wide texture that is
        // column 153.
        int internalX = (int)(u * textureInternalWidth);
        int internalZ = (int)(v * textureInternalHeight);

        int arrayIndex = internalX + textureInternalWidth * internalZ;

        return textureData[arrayIndex];
    }

    private Vector3 AnchorPositionClampedToMeshResolution() {
        Vector3 output = Vector3.zero;

        output.y = anchor.transform.position.y;
        // This subtracts the remainder to snap to a multiple of the spacing: 7.3 with spacing 2
        // becomes 6. C# % keeps the sign, so negative positions snap toward zero.
        output.x = anchor.transform.position.x - (anchor.transform.position.x % windowMeshVertexSpacing);
        output.z = anchor.transform.position.z - (anchor.transform.position.z % windowMeshVertexSpacing);

        return output;
    }

    void Update() {
        Vector3 relocation = this.AnchorPositionClampedToMeshResolution();

        // Don't let this come down and off the ocean. Keep the simulation level in case of slight pitch or
        // roll in the object. It will induce a moving effect when the wave is locked in to the mesh resolution
        // but the smoothing should be sufficient to guarantee the effect won't be noticed
        relocation.y = transform.position.y;
        // The mesh is resampled only when the snapped position moves, not every frame.
        if (transform.position != relocation) {
            transform.position = relocation;
            this.UpdateMesh();
        }
    }

}
