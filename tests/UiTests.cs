/*
 * Sends UI commands to a World as JSON command lists, then checks the Unity canvases, texts and
 * images they produce, along with the world's log. The first test takes one canvas through adding,
 * editing, resizing and destroying elements, reusing the live component references between
 * batches. The second sends bad canvas ids, a wrong element kind and a missing VR rig, and expects
 * logged errors with no text left behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Canvas ids differ between tests: the canvas table is static and outlives a test's program.
/// </summary>
public class UiTests
{
    /// <summary>
    /// Sent as the image field of add_ui_image; CanvasTextAndImageElements expects the sprite made
    /// from it to be 4 pixels wide.
    /// </summary>
    private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAAEklEQVR4nGP4z8DwHxkzkC4AADxAH+HggXe0AAAAAElFTkSuQmCC";

    [Fact]
    public void CanvasTextAndImageElements()
    {
        using World world = new World();
        // The canvas is added before the text in the same list, so the text's canvas_id already
        // resolves when it is handled.
        world.Send("[{\"$type\": \"add_ui_canvas\", \"canvas_id\": 10}, {\"$type\": \"add_ui_text\", \"canvas_id\": 10, \"id\": 1, " +
                   "\"text\": \"hello\", \"font_size\": 20, \"position\": {\"x\": 5, \"y\": 6}, \"anchor\": {\"x\": 0, \"y\": 1}, " +
                   "\"pivot\": {\"x\": 0, \"y\": 1}, \"color\": {\"r\": 1, \"g\": 0, \"b\": 0, \"a\": 1}}]");
        Canvas canvas = Object.FindObjectsOfType<Canvas>().Single();
        // The text element is found under the canvas by the child name "hello", and the image
        // below by the name "image".
        RectTransform hello = (RectTransform)canvas.transform.Find("hello");
        Text text = hello.GetComponent<Text>();
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
        Assert.Equal(20, text.fontSize);
        Assert.True(text.supportRichText);
        Assert.NotNull(text.font);
        Assert.Equal(Color.red, text.color);
        Assert.Equal(new Vector2(5, 6), hello.anchoredPosition);
        Assert.Equal(new Vector2(0, 1), hello.anchorMax);
        Assert.Equal(new Vector2(0, 1), hello.pivot);
        // The rect is sized to the text's preferred size, so a longer string gives a wider rect.
        Assert.Equal(new Vector2(text.preferredWidth, text.preferredHeight), hello.sizeDelta);
        // Kept so the width can be compared after set_ui_text makes the string longer.
        float width = hello.sizeDelta.x;

        world.Send("[{\"$type\": \"set_ui_text\", \"canvas_id\": 10, \"id\": 1, \"text\": \"hello world\"}, " +
                   "{\"$type\": \"add_ui_image\", \"canvas_id\": 10, \"id\": 2, \"image\": \"" + Png + "\", " +
                   "\"size\": {\"x\": 4, \"y\": 4}, \"scale_factor\": {\"x\": 2, \"y\": 2}}]");
        Assert.Equal("hello world", text.text);
        Assert.True(hello.sizeDelta.x > width);
        RectTransform image = (RectTransform)canvas.transform.Find("image");
        Assert.Equal(4, image.GetComponent<Image>().sprite.texture.width);
        // The 4x4 size times the 2x2 scale factor gives 8x8.
        Assert.Equal(new Vector2(8, 8), image.sizeDelta);

        // A new size replaces sizeDelta directly: 3x5, with no scale factor applied.
        world.Send("[{\"$type\": \"set_ui_element_size\", \"canvas_id\": 10, \"id\": 2, \"size\": {\"x\": 3, \"y\": 5}}]");
        Assert.Equal(new Vector2(3, 5), image.sizeDelta);
        // The second command targets the element the first one just destroyed, so it must log a
        // not-found error instead of throwing.
        world.Send("[{\"$type\": \"destroy_ui_element\", \"canvas_id\": 10, \"id\": 2}, " +
                   "{\"$type\": \"set_ui_element_size\", \"canvas_id\": 10, \"id\": 2}]");
        // Unity's overloaded == reports destroyed objects as null, which Assert.Null would not
        // see.
        Assert.True(image == null);
        Assert.Contains("Error: SetUiElementSize: UI element not found: 2", world.Log);

        world.Send("[{\"$type\": \"destroy_ui_canvas\", \"canvas_id\": 10}]");
        // Destroying the canvas also destroys its child text.
        Assert.True(canvas == null);
        Assert.True(hello == null);
        // Reusing id 10 after its canvas was destroyed must work, and so must adding and
        // destroying in one batch.
        world.Send("[{\"$type\": \"add_ui_canvas\", \"canvas_id\": 10}, {\"$type\": \"destroy_ui_canvas\", \"canvas_id\": 10}]");
        Assert.DoesNotContain("Exception", world.Log);
    }

    [Fact]
    public void UiErrors()
    {
        using World world = new World();
        // Canvas 11 never exists, element 2 is an image rather than a text, and no VR rig is in
        // the scene.
        world.Send("[{\"$type\": \"add_ui_text\", \"canvas_id\": 11, \"id\": 1, \"text\": \"x\"}, " +
                   "{\"$type\": \"add_ui_canvas\", \"canvas_id\": 12}, " +
                   "{\"$type\": \"add_ui_image\", \"canvas_id\": 12, \"id\": 2, \"image\": \"" + Png + "\", \"size\": {\"x\": 4, \"y\": 4}}, " +
                   "{\"$type\": \"set_ui_text\", \"canvas_id\": 12, \"id\": 2, \"text\": \"y\"}, " +
                   "{\"$type\": \"attach_ui_canvas_to_vr_rig\", \"canvas_id\": 12}, {\"$type\": \"destroy_ui_canvas\", \"canvas_id\": 12}]");
        Assert.Contains("Error: AddUiText: UI canvas 11 not found.", world.Log);
        Assert.Contains("Error: SetUiText: UI text element not found: 2", world.Log);
        Assert.Contains("Error: AttachUiCanvasToVrRig: No VR rig in the scene.", world.Log);
        // The failed add_ui_text made no Text, and canvas 12 held only the image.
        Assert.Empty(Object.FindObjectsOfType<Text>());
    }
}
