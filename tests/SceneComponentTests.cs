/*
 * Copies components found in the game scene with Object.Instantiate and changes their private
 * serialized fields through Scenes.Set. Session.Frames then runs 0.1 seconds so they react, and
 * the test checks the copy's mesh, position or destruction. The original scene objects stay as
 * they are.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game scene's background, screen anchors and stand remover, and copies of them set another way.
/// </summary>
public class SceneComponentTests
{
    [Fact]
    public void GradientBackgroundMeshesRunVerticallyOrHorizontally()
    {
        using var session = new Session().Play();
        var background = Object.FindObjectOfType<GradientBackground>();
        var vertical = background.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new Vector3(1, 0, 0), vertical.vertices[3]);
        // Twelve indices make four triangles over six vertices, with colours running from mid grey
        // to black.
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 2, 4, 3, 4, 5, 3 }, vertical.triangles);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), vertical.colors[2]);
        Assert.Equal(Color.black, vertical.colors[5]);

        var copy = Object.Instantiate(background);
        // Only after the frames have run does the copy's mesh show the new direction and the 0.25
        // weight: both the triangle order and the colours change.
        Scenes.Set(copy, "m_Direction", GradientBackground.eDirection.HORIZONTAL);
        Scenes.Set(copy, "m_Weight", 0.25f);
        Session.Frames(0.1f);
        var horizontal = copy.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new Vector3(-0.5f, 1, 0), horizontal.vertices[3]);
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 1, 3, 4, 3, 5, 4 }, horizontal.triangles);
        Assert.Equal(Color.white, horizontal.colors[2]);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), horizontal.colors[1]);
    }

    [Theory]
    [InlineData(ScreenAnchor.EAnchorPosition.TOP, 0.5f, 3f)]
    [InlineData(ScreenAnchor.EAnchorPosition.LEFT, -0.8125f, 0.5f)]
    [InlineData(ScreenAnchor.EAnchorPosition.RIGHT, 0.8125f, 0.5f)]
    [InlineData(ScreenAnchor.EAnchorPosition.BOTTOM, 0.5f, -3f)]
    public void ScreenAnchorKeepsItsPaddingFromItsEdge(ScreenAnchor.EAnchorPosition edge, float x, float y)
    {
        using var session = new Session().Play();
        var anchor = Object.Instantiate(Object.FindObjectOfType<ScreenAnchor>());
        // Starting from (0.5, 0.5), each edge moves only its own axis. TOP and BOTTOM change y,
        // LEFT and RIGHT change x, and the other coordinate stays 0.5.
        anchor.transform.position = new Vector3(0.5f, 0.5f, 0);
        Scenes.Set(anchor, "m_AnchorPosition", edge);
        Session.Frames(0.1f);
        Assert.Equal(x, anchor.transform.position.x, 3);
        Assert.Equal(y, anchor.transform.position.y, 3);
    }

    /// <summary>
    /// Trigger modes use a trigger collider, and collision modes a solid one. A collision mode on a
    /// trigger collider never destroys. A Player tag is spared. ENTER destroys on entering, EXIT
    /// only after leaving.
    /// </summary>
    [Theory]
    [InlineData(DestroyOnCollision2D.ECollitionType.TRIGGER_ENTER, true, "Untagged", true, true)]
    [InlineData(DestroyOnCollision2D.ECollitionType.TRIGGER_EXIT, true, "Untagged", false, true)]
    [InlineData(DestroyOnCollision2D.ECollitionType.COLLISION_ENTER, false, "Untagged", true, true)]
    [InlineData(DestroyOnCollision2D.ECollitionType.COLLISION_EXIT, false, "Untagged", false, true)]
    [InlineData(DestroyOnCollision2D.ECollitionType.COLLISION_ENTER, true, "Untagged", false, false)]
    [InlineData(DestroyOnCollision2D.ECollitionType.TRIGGER_ENTER, true, "Player", false, false)]
    public void StandRemoverDestroysOnlyOnItsEventAndSparesExcludedTags(
        DestroyOnCollision2D.ECollitionType mode, bool trigger, string tag, bool goneInside, bool goneAfter)
    {
        using var session = new Session().Play();
        var remover = Object.Instantiate(Object.FindObjectOfType<DestroyOnCollision2D>());
        // Placed high at y 50, with the box starting 10 units aside, so the only contact is the
        // one the test makes.
        remover.transform.position = new Vector3(0, 50, 0);
        remover.GetComponent<BoxCollider2D>().isTrigger = trigger;
        Scenes.Set(remover, "collitionType", mode);
        var box = new GameObject("box", typeof(BoxCollider2D)) { tag = tag };
        box.transform.position = new Vector3(10, 50, 0);
        // The first frames run with the two objects apart, so moving the box in counts as
        // entering.
        Session.Frames(0.1f);

        box.transform.position = new Vector3(0, 50, 0);
        Session.Frames(0.1f);
        // GameObject.Find returns null once the box has been destroyed.
        Assert.Equal(goneInside, GameObject.Find("box") == null);
        box.transform.position = new Vector3(10, 50, 0);
        Session.Frames(0.1f);
        Assert.Equal(goneAfter, GameObject.Find("box") == null);
    }
}
