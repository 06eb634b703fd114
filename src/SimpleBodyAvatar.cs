using UnityEngine;

/// <summary>
/// An avatar with one child body per SimpleBodyType, of which one is shown at a time.
/// </summary>
public class SimpleBodyAvatar : AvatarBase
{
    public enum SimpleBodyType
    {
        cube,
        cylinder,
        sphere,
        capsule
    }

    /// <summary>
    /// The body objects, in the order of SimpleBodyType.
    /// </summary>
    [SerializeField] private GameObject[] bodies;

    public SimpleBodyType bodyType;

    public GameObject VisibleBody
    {
        get { return bodies[(int)bodyType]; }
    }

    /// <summary>
    /// Shows the body of this type and hides the others.
    /// </summary>
    public void SetBody(SimpleBodyType type)
    {
        bodyType = type;
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].SetActive(i == (int)type);
        }
    }
}
