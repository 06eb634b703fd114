// Plain stand-in of the Clatter plug-in's core (Clatter.Core): the audio settings and the object data; no audio is synthesised.
namespace Clatter.Core
{
    public enum AudioEventType
    {
        impact,
        scrape,
        roll,
        none
    }

    public enum ImpactMaterialUnsized
    {
        ceramic,
        glass,
        stone,
        metal,
        wood_hard,
        wood_medium,
        wood_soft,
        cardboard,
        paper,
        plastic_hard,
        plastic_soft_foam,
        rubber,
        fabric,
        leather,
        fiberboard
    }

    /// <summary>
    /// An impact material of a given size class.
    /// </summary>
    public struct ImpactMaterial
    {
        public ImpactMaterialUnsized material;
        public int size;
    }

    public static class ImpactMaterialData
    {
        public static ImpactMaterial GetImpactMaterial(ImpactMaterialUnsized material, int size)
        {
            return new ImpactMaterial { material = material, size = size };
        }
    }

    /// <summary>
    /// The audio properties of an object.
    /// </summary>
    public class ClatterObjectData
    {
        public uint id;
        public ImpactMaterial impactMaterial;
        public double amp;
        public double resonance;
        public double mass;

        public ClatterObjectData(uint id, ImpactMaterial impactMaterial, double amp, double resonance, double mass)
        {
            this.id = id;
            this.impactMaterial = impactMaterial;
            this.amp = amp;
            this.resonance = resonance;
            this.mass = mass;
        }
    }

    public static class AudioGenerator
    {
        public static int maxNumAudioEvents;
    }

    public static class AudioEvent
    {
        public static double simulationAmp;
    }

    public static class Impact
    {
        public static bool preventDistortion;
        public static bool clampContactTime;
        public static double minTimeBetweenImpacts;
        public static double maxTimeBetweenImpacts;
    }

    public static class Scrape
    {
        public static double scrapeAmp;
        public static double maxSpeed;
    }

    public static class ScrapeMaterialData
    {
        public static double roughnessRatioExponent;
    }
}
