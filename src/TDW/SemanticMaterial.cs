/*
 * Gives an object collision and mass behaviour based on one chosen semantic material type. When
 * two objects that both carry this component first touch, OnCollisionEnter builds a PhysicMaterial
 * from their two types and puts it on the colliders of both objects. Friction comes from symmetric
 * pair tables and bounciness from a per-type table. SetSemanticMaterial stores a new type and
 * recomputes the Rigidbody's mass from that type's density and a volume. The volume comes from the
 * collider meshes, or from renderer bounds when no collider has a mesh. The collider, renderer and
 * mesh-filter arrays are looked up once on first use and then reused.
 */
using System.Collections.Generic;
using System.Linq;
using TDWInput;
using UnityEngine;

namespace TDW
{
    /// <summary>
    ///     <para>Attach this component to a game object to enable semantic materials on the object.</para>
    /// </summary>
    public class SemanticMaterial : CollisionListener
    {
        /// <summary>
        /// The type used as the key in all four tables below. It is serialized, so a value set in
        /// the Inspector replaces the Wood default. OnCollisionEnter also reads this private field
        /// on the other object's component, which works because both objects share this class.
        /// </summary>
        [SerializeField] private SemanticMaterialType materialType = SemanticMaterialType.Wood;

        /// <summary>
        /// Backing field for Colliders. It stays null until the property first runs.
        /// </summary>
        private Collider[] colliders;

        /// <summary>
        /// Each entry is keyed by a pair of types, and the comparer treats (A, B) and (B, A) as the
        /// same key. That is why each unordered pair is written only once, e.g. Concrete–Wood but
        /// never Wood–Concrete. Adding the reversed pair as well would make the collection
        /// initializer throw on a duplicate key when the class is first used. Any new type needs
        /// one entry against itself and one against each type after it, in this table and in the
        /// static one.
        /// </summary>
        private static readonly Dictionary<FrictionCoefficient, float> DynamicFrictionCoefficients = new Dictionary<FrictionCoefficient, float>(new FrictionCoefficientComparer())
        {
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Ceramic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Concrete), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Wood), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Plastic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Metal), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Concrete), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Wood), 0.4f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Plastic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Metal), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Rubber), 0.75f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Wood), 0.25f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Plastic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Metal), 0.25f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Fabric), 0.22f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Leather), 0.35f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Paper), 0.22f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Organic), 0.35f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Plastic), 0.3f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Metal), 0.35f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Metal), 0.38f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Rubber), 0.4f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Glass), 0.3f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.Glass), 0.4f},
            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Paper, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Paper, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Paper, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Organic, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Organic, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.undefined, SemanticMaterialType.undefined), 0.475f},
        };
        /// <summary>
        /// Uses the same key set and symmetric lookup as the dynamic table, but with separate
        /// values. For example, Concrete–Rubber is 1.25 here against 0.75 in the dynamic table, and
        /// Glass–Glass is 1.0 against 0.4.
        /// </summary>
        private static readonly Dictionary<FrictionCoefficient, float> StaticFrictionCoefficients = new Dictionary<FrictionCoefficient, float>(new FrictionCoefficientComparer())
        {
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Ceramic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Concrete), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Wood), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Plastic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Metal), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Ceramic, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Concrete), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Wood), 0.62f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Plastic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Metal), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Rubber), 1.25f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Concrete, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Wood), 0.4f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Plastic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Metal), 0.4f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Fabric), 0.29f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Rubber), 0.2f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Paper), 0.29f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Wood, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Plastic), 0.5f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Metal), 0.5f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Plastic, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Metal), 0.6f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Rubber), 0.6f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Glass), 0.6f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Metal, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Stone), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Stone, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Fabric), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Fabric, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Leather), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Leather, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Rubber), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Glass), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Rubber, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.Glass), 1.0f},
            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Glass, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Paper, SemanticMaterialType.Paper), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Paper, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Paper, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.Organic, SemanticMaterialType.Organic), 0.475f},
            { new FrictionCoefficient(SemanticMaterialType.Organic, SemanticMaterialType.undefined), 0.475f},

            { new FrictionCoefficient(SemanticMaterialType.undefined, SemanticMaterialType.undefined), 0.475f},
        };

        /// <summary>
        /// Bounciness is looked up by a single type. OnCollisionEnter takes it from the object
        /// running the handler, not from the object it hit.
        /// </summary>
        private static readonly Dictionary<SemanticMaterialType, float> Bounciness = new Dictionary<SemanticMaterialType, float>()
        {
            {SemanticMaterialType.Ceramic, 0.625f},
            {SemanticMaterialType.Concrete, 0.200f},
            {SemanticMaterialType.Fabric, 0.05f},
            {SemanticMaterialType.Glass, 0.5f},
            {SemanticMaterialType.Leather, 0.1f},
            {SemanticMaterialType.Metal, 0.35f},
            {SemanticMaterialType.Plastic, 0.7f },
            {SemanticMaterialType.Rubber, 0.7f },
            { SemanticMaterialType.Stone, 0.2f},
            {SemanticMaterialType.Wood, 0.58f },
            {SemanticMaterialType.Paper, 0.05f },
            {SemanticMaterialType.Organic, 0.1f },
            {SemanticMaterialType.undefined, 0.58f }
        };
        /// <summary>
        /// Per-type density read by SetMassFromSemanticType. The scale of these values only matters
        /// through the division in SetMass.
        /// </summary>
        private static readonly Dictionary<SemanticMaterialType, float> Densities = new Dictionary<SemanticMaterialType, float>()
        {
            {SemanticMaterialType.Ceramic, 2.18f },
            {SemanticMaterialType.Concrete, 2.0f },
            {SemanticMaterialType.Fabric, 0.42f },
            {SemanticMaterialType.Glass, 2.5f },
            {SemanticMaterialType.Leather, 0.86f },
            {SemanticMaterialType.Metal, 8.45f },
            {SemanticMaterialType.Plastic, 1.45f },
            {SemanticMaterialType.Rubber, 1.19f },
            {SemanticMaterialType.Stone, 2.46f },
            {SemanticMaterialType.Wood, 0.69f },
            {SemanticMaterialType.Paper, 0.7f },
            {SemanticMaterialType.Organic, 1.0f},
            {SemanticMaterialType.undefined, 1.0f}
        };

        /// <summary>
        /// Colliders on this object and its children, which is what GetComponentsInChildren
        /// searches. It also feeds ColliderMeshFilters and is read from the other object in
        /// OnCollisionEnter.
        /// </summary>
        private Collider[] Colliders
        {
            get
            {
                // A plain C# array null check, so after the first lookup the array is never
                // refreshed. Colliders added later are not seen, and destroyed ones stay in the
                // array.
                if (colliders == null)
                {
                    // With no includeInactive argument, colliders on inactive child objects are
                    // left out.
                    colliders = GetComponentsInChildren<Collider>();
                }

                return colliders;
            }
        }

        /// <summary>
        /// Cached renderers.
        /// </summary>
        private Renderer[] renderers;
        /// <summary>
        /// Lazily fetched renderers from this object and its children. They give the renderer count
        /// used for the density average and the bounds used as the volume fallback.
        /// </summary>
        private Renderer[] Renderers
        {
            get
            {
                if (renderers == null)
                {
                    // Like Colliders, this is fetched once and then reused, so renderers added or
                    // removed later do not change the count or the volume.
                    renderers = GetComponentsInChildren<Renderer>();
                }

                return renderers;
            }
        }

        /// <summary>
        /// Backing field for ColliderMeshFilters, built from the cached Colliders array.
        /// </summary>
        private MeshFilter[] colliderMeshFilters;
        private MeshFilter[] ColliderMeshFilters
        {
            get
            {
                if (colliderMeshFilters == null)
                {
                    // Takes the MeshFilter on the same GameObject as each collider and drops
                    // colliders that have none. Two colliders on one GameObject yield that
                    // MeshFilter twice, so GetVolume would add its mesh volume twice.
                    colliderMeshFilters = Colliders.Select(c => c.GetComponent<MeshFilter>()).Where(m => m != null).ToArray();
                }

                return colliderMeshFilters;
            }
        }

        private Rigidbody rb;
        /// <summary>
        /// Rigidbody on this GameObject only, not on its children. Both Awake and SetMass rely on
        /// it being present.
        /// </summary>
        private Rigidbody Rigidbody
        {
            get
            {
                // Unity's null check also counts a destroyed Rigidbody as null, so it gets looked up
                // again.
                if (rb == null)
                {
                    rb = GetComponent<Rigidbody>();
                }

                return rb;
            }
        }

        /// <summary>
        /// Set the semantic material type. THIS WILL CHANGE THE OBJECT'S MASS BASED ON DENSITY.
        /// </summary>
        public void SetSemanticMaterial(SemanticMaterialType materialType)
        {
            // The type is stored before the mass is recomputed, because SetMassFromSemanticType
            // reads the field. Friction and bounciness only change at the next OnCollisionEnter.
            this.materialType = materialType;
            // Within this class, this is the only place mass is recomputed. Awake does not call
            // it, so the inspector type alone leaves the Rigidbody's mass unchanged.
            SetMassFromSemanticType();
        }

        /// <summary>
        /// Keeps this component as the object's collision listener and registers the Rigidbody's
        /// GameObject with the scene root. This needs a Rigidbody on the same object, because
        /// Rigidbody.gameObject is read here.
        /// </summary>
        private void Awake()
        {
            // SemanticMaterial is itself a CollisionListener, so GetComponent may return this
            // component or another listener on the same object.
            var listener = GetComponent<CollisionListener>();
            // Only the first listener that GetComponent returns is checked. If it is this
            // component, nothing is destroyed, even when other listeners exist.
            if (listener && !listener.Equals(this))
            {
                Destroy(listener);
            }

            // The ID returned through the out parameter is discarded; only the call itself is
            // wanted here.
            SimulationManager.Instance.sceneRoot.GetObjectID(Rigidbody.gameObject, out _);
        }

        /// <summary>
        /// Runs on first contact. It replaces the physic material on both objects' colliders with
        /// one made for this pair of types. It does nothing when the other object lacks a
        /// SemanticMaterial.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            //Try to get the semantic material type of the object we are colliding with.
            var otherSemantic = collision.gameObject.GetComponent<SemanticMaterial>();

            //We haven't collided with a semantic object so we don't change colliders/visual materials
            if (otherSemantic == null) return;

            // Example: a Rubber object hitting Concrete gives the name "Rubber_Concrete". The key
            // (Rubber, Concrete) matches the stored (Concrete, Rubber), so static friction is 1.25
            // and dynamic friction is 0.75, and bounciness comes from Rubber at 0.7. A type
            // missing from any table would make the indexer throw KeyNotFoundException. A new
            // material object is created on each contact.
            PhysicMaterial newMaterial = new PhysicMaterial()
            { 
                name = this.materialType.ToString() + "_" + otherSemantic.materialType.ToString(),
                staticFriction = StaticFrictionCoefficients[new FrictionCoefficient(this.materialType, otherSemantic.materialType)],
                dynamicFriction = DynamicFrictionCoefficients[new FrictionCoefficient(this.materialType, otherSemantic.materialType)],
                bounciness = Bounciness[this.materialType]
            };

            // The same material instance goes on every collider of both objects, including any
            // cached colliders that have since been destroyed.
            foreach (Collider c in Colliders) c.material = newMaterial;
            // If the other object's component also handles this contact, it writes a material with
            // its own bounciness to both sides. The surviving material then depends on which
            // handler runs last.
            foreach (Collider c in otherSemantic.Colliders) c.material = newMaterial;
        }

        /// <summary>
        /// Derives the Rigidbody's mass from the density of the current type and the volume from
        /// GetVolume.
        /// </summary>
        private void SetMassFromSemanticType()
        {
            float density = 0;
            // Every pass adds the same table value, so the average equals Densities[materialType]
            // whenever there is at least one renderer. Example: 3 Wood renderers give 0.69 × 3 / 3
            // = 0.69.
            for (int i = 0; i < Renderers.Length; i++)
            {
                density += Densities[materialType];
            }

            // With no renderers this is 0 / 0, which gives NaN in float arithmetic, and SetMass
            // then writes NaN as the mass.
            density /= Renderers.Length;

            var volume = GetVolume();

            // The volume is not scaled by the object's transform on the mesh path, so it is in
            // mesh units there.
            SetMass(density, volume);
        }

        /// <summary>
        /// Returns the summed volume of all collider meshes. If no collider has a MeshFilter, it
        /// returns the summed world-space bounding-box volumes of the renderers instead.
        /// </summary>
        private float GetVolume()
        {
            float volume = 0;

            // The fallback runs only when no collider has a MeshFilter at all. One mesh-backed
            // collider is enough to skip the renderer bounds entirely.
            if (ColliderMeshFilters.Length == 0)
            {
                for (int i = 0; i < Renderers.Length; i++)
                {
                    // Each renderer adds the volume of its axis-aligned world bounds, e.g. 2 × 1 ×
                    // 0.5 adds 1. Overlapping renderers are counted twice, and a rotated object
                    // gets a larger box than its shape.
                    volume += Renderers[i].bounds.size.x * Renderers[i].bounds.size.y * Renderers[i].bounds.size.z;
                }

                return volume;
            }

            // This block is based on https://answers.unity.com/questions/52203/calculating-volume-and-weight-of-a-mesh.html
            foreach (MeshFilter curMeshFilter in ColliderMeshFilters)
            {
                // sharedMesh is read without making a per-instance copy of the mesh.
                Mesh mesh = curMeshFilter.sharedMesh;
                if (mesh == null)
                {
                    SendLogMessages.LogWarning("Trying to calculate volume from mesh on " + curMeshFilter.gameObject.name + " but no mesh was found. Cannot calculate volume.", GetType());
                    // A missing mesh adds nothing, so if every filter lacks a mesh the volume is 0
                    // and the mass becomes 0.
                    continue;
                }

                // Indices come in triples, one triangle each, in local mesh coordinates. The
                // transform's scale is not applied.
                int[] tris = mesh.triangles;
                Vector3[] verts = mesh.vertices;
                float meshVolume = 0;

                // Steps one whole triangle at a time. Each triangle adds one signed tetrahedron
                // volume to this mesh's running total.
                for (int i = 0; i < tris.Length; i += 3)
                {
                    Vector3 p1 = verts[tris[i + 0]];
                    Vector3 p2 = verts[tris[i + 1]];
                    Vector3 p3 = verts[tris[i + 2]];

                    float v321 = p3.x * p2.y * p1.z;
                    float v231 = p2.x * p3.y * p1.z;
                    float v312 = p3.x * p1.y * p2.z;
                    float v132 = p1.x * p3.y * p2.z;
                    float v213 = p2.x * p1.y * p3.z;
                    float v123 = p1.x * p2.y * p3.z;
                    // This is the signed volume of the tetrahedron formed by the triangle and the
                    // mesh origin, which is one sixth of the scalar triple product. The signed
                    // terms cancel outside a closed mesh, and the mesh's sum is made positive. For
                    // example, the triangle (1,0,0), (0,1,0), (0,0,1) has v123 = 1 and every other
                    // product 0, so it adds 1/6.
                    meshVolume += 1.0f / 6.0f * (-v321 + v231 + v312 - v132 - v213 + v123);
                }
                // The absolute value is taken per mesh, after its triangles are summed. A mesh
                // with inward-facing winding therefore still adds a positive volume, e.g. a unit
                // cube adds 1 either way.
                volume += Mathf.Abs(meshVolume);
            }

            // The sum over all mesh filters, in mesh-space units.
            return volume;
        }

        private void SetMass(float density, float volume)
        {
            // This block is based on https://answers.unity.com/questions/402607/how-do-i-calculate-an-objects-mass.html

            // mass = density * volume / 1000 / gravity.

            // gravity = acceleration of an object due to gravitational force: typically -9.81 m/(sec^2), but can be user-defined

            var mass = (density * volume) / 1000 / Mathf.Abs(Physics.gravity.y);

            // Overwrites any mass set earlier, e.g. in the Inspector. Example: Wood at 0.69 with
            // volume 1 gives 0.69 / 1000 / 9.81 ≈ 0.0000703. If gravity.y is 0, the division gives
            // infinity, or NaN when the volume is also 0.
            Rigidbody.mass = mass;
        }

        /// <summary>
        /// An ordered pair of types used as a table key. Equality is supplied by
        /// FrictionCoefficientComparer rather than by the struct, so the order of the two types
        /// does not matter for lookups.
        /// </summary>
        private struct FrictionCoefficient
        {
            public SemanticMaterialType typeA;
            public SemanticMaterialType typeB;
            
            public FrictionCoefficient(SemanticMaterialType typeA, SemanticMaterialType typeB) 
            { 
                this.typeA = typeA; 
                this.typeB = typeB;
            }

        }
        /// <summary>
        /// Makes pair lookups order-independent. Equals accepts either order, and the hash ignores
        /// the key, so every key in a table shares one hash value.
        /// </summary>
        private struct FrictionCoefficientComparer : IEqualityComparer<FrictionCoefficient>
        {
            public int GetHashCode(FrictionCoefficient frictionCoefficient)
            {
                // This hashes the comparer itself, not frictionCoefficient, so (A, B) and (B, A)
                // are bound to land together. As a result, each lookup compares against entries
                // one by one through Equals.
                return this.GetHashCode();
            }

            public bool Equals(FrictionCoefficient a, FrictionCoefficient b)
            {
                // Example: (Wood, Concrete) equals the stored (Concrete, Wood) through the second
                // clause. (Wood, Wood) matches itself through either clause.
                return (a.typeA == b.typeA && a.typeB == b.typeB) || (a.typeA == b.typeB && a.typeB == b.typeA);
            }
        }
    }
}
