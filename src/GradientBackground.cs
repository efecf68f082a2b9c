/*
 * Replaces its GameObject's mesh with a six-vertex quad spanning -1 to 1 in local x and y. The
 * quad is split into two bands and coloured per vertex, so one colour blends through the two
 * colours' average into the other. Start picks VerticalSetup or HorizontalSetup from m_Direction,
 * and both place the band boundary from m_Weight. A fresh material is then built from the assigned
 * shader. Because of ExecuteInEditMode, Start also runs in the editor, but later field edits
 * appear only after Start runs again.
 */
using UnityEngine;

// - You have to use it on a plane
[ExecuteInEditMode]
public class GradientBackground : MonoBehaviour {
    #region Enum
    public enum eDirection {
        VERTICAL,
        HORIZONTAL
    }
    #endregion

    #region Private and Protected Variables
    // - SerializeField
    [SerializeField] private Shader m_GradientBackgroundShader;

    [SerializeField] private eDirection m_Direction = eDirection.VERTICAL;

    [SerializeField] private Color m_FirstColor = Color.white;
    [SerializeField] private Color m_SecondColor = Color.black;

    /// <summary>
    /// Sets where the middle colour sits: 0 puts it on the first colour's edge, 1 on the second
    /// colour's edge, and 0.5 in the centre.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField] private float m_Weight = 0.5f;
    #endregion

    #region Private and Protected Methods
    // Unity Method
    void Start() {
        // Needs a MeshFilter and a MeshRenderer on the same object; if either is missing, the
        // property assignments below throw.
        var meshFilter = GetComponent<MeshFilter>();
        var mesh = new Mesh();
        meshFilter.mesh = mesh;

        switch (m_Direction) {
            case eDirection.VERTICAL:
                VerticalSetup(mesh);
            break;
            case eDirection.HORIZONTAL:
                HorizontalSetup(mesh);
            break;
        }

        var meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.material = new Material(m_GradientBackgroundShader);
    }
    #endregion

    // - Logic
    #region Public and Protected Methods and Functions
    private void VerticalSetup(Mesh mesh) {
        Vector3[] vertices = new Vector3[6];

        // Maps the weight from 0..1 onto the quad's -1..1 y range, so 0.25 gives -0.5. At 0 or 1
        // one band has zero height.
        float height = m_Weight * 2 - 1;

        vertices[0] = new Vector3(-1, -1, 0);
        vertices[1] = new Vector3(1, -1, 0);
        vertices[2] = new Vector3(-1, height, 0);
        vertices[3] = new Vector3(1, height, 0);
        vertices[4] = new Vector3(-1, 1, 0);
        vertices[5] = new Vector3(1, 1, 0);

        mesh.vertices = vertices;

        int[] triangles = new int[12];
        triangles[0] = 0;
        triangles[1] = 2;
        triangles[2] = 1;
        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 1;
        triangles[6] = 2;
        triangles[7] = 4;
        triangles[8] = 3;
        triangles[9] = 4;
        triangles[10] = 5;
        triangles[11] = 3;

        mesh.triangles = triangles;

        Color[] colors = new Color[6];
        // Averages the two colours channel by channel; alpha stays at the constructor's default of
        // 1, whatever the inputs' alpha.
        Color firstMiddleColor = new Color(
            (m_FirstColor.r + m_SecondColor.r) / 2f,
            (m_FirstColor.g + m_SecondColor.g) / 2f,
            (m_FirstColor.b + m_SecondColor.b) / 2f
        );
        colors[0] = m_FirstColor;
        colors[1] = m_FirstColor;
        colors[2] = firstMiddleColor;
        colors[3] = firstMiddleColor;
        colors[4] = m_SecondColor;
        colors[5] = m_SecondColor;

        mesh.colors = colors;
    }

    private void HorizontalSetup(Mesh mesh) {
        Vector3[] vertices = new Vector3[6];

        // Uses the same mapping as VerticalSetup but on x: vertices 0-3 form the left band up to
        // this x, and vertices 1, 3, 4 and 5 form the right band.
        float width = m_Weight * 2 - 1;

        vertices[0] = new Vector3(-1, -1, 0);
        vertices[1] = new Vector3(width, -1, 0);
        vertices[2] = new Vector3(-1, 1, 0);
        vertices[3] = new Vector3(width, 1, 0);
        vertices[4] = new Vector3(1, -1, 0);
        vertices[5] = new Vector3(1, 1, 0);

        mesh.vertices = vertices;

        int[] triangles = new int[12];
        triangles[0] = 0;
        triangles[1] = 2;
        triangles[2] = 1;
        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 1;
        triangles[6] = 1;
        triangles[7] = 3;
        triangles[8] = 4;
        triangles[9] = 3;
        triangles[10] = 5;
        triangles[11] = 4;

        mesh.triangles = triangles;

        Color[] colors = new Color[6];
        Color firstMiddleColor = new Color(
            (m_FirstColor.r + m_SecondColor.r) / 2f,
            (m_FirstColor.g + m_SecondColor.g) / 2f,
            (m_FirstColor.b + m_SecondColor.b) / 2f
        );
        colors[0] = m_FirstColor;
        colors[1] = firstMiddleColor;
        colors[2] = m_FirstColor;
        colors[3] = firstMiddleColor;
        colors[4] = m_SecondColor;
        colors[5] = m_SecondColor;

        mesh.colors = colors;
    }
    #endregion
}
