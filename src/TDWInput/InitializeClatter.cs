/*
 * Sets up Clatter audio for the simulation. The first run copies the command's settings onto
 * Clatter's static classes and builds a manager under the scene root. It then hooks the manager's
 * fixed-update and update methods to both the network physics event and the physics step event.
 * Every run subscribes its own OnDestroy to the manager's destroy event. When resonance_audio is
 * set, it also adds a handler that routes each new sound's AudioSource through Resonance Audio.
 */
using Clatter.Core;
using Clatter.Unity;
using TDW;
using UnityEngine;

namespace TDWInput {
  /// <summary>
  /// Sets Clatter's static settings and creates one ClatterManager. Later calls only rerun OnAwake
  /// and add their resonance handler, which goes with the manager.
  /// </summary>
  public class InitializeClatter : Command {
    public bool generate_random_seed = true;
    public int random_seed;
    public bool resonance_audio;
    public float simulation_amp = 0.5f;
    public float min_collision_speed = 1e-5f;
    public float area_new_collision = 1e-5f;
    public float scrape_angle = 80f;
    public float impact_area_ratio = 5f;
    public float roll_angular_speed = 1f;
    public AudioEventType roll_substitute;
    public float max_contact_separation = 1e-8f;
    public bool filter_duplicates = true;
    public int max_num_contacts = 16;
    public float sound_timeout = 0.1f;
    public bool prevent_impact_distortion = true;
    public bool clamp_impact_contact_time = true;
    public float min_time_between_impacts = 0.25f;
    public float max_time_between_impacts = 3f;
    public float scrape_amp = 1f;
    public float roughness_ratio_exponent = 0.7f;
    public float max_scrape_speed = 5f;
    public bool loop_scrape_audio = true;
    public ImpactMaterialUnsized environment_impact_material = ImpactMaterialUnsized.fiberboard;
    public int environment_size = 4;
    public float environment_amp = 0.5f;
    public float environment_resonance = 0.1f;
    public float environment_mass = 100;

    public int max_num_events = 200;

    public override void Do() {
      // Static settings are written only in this branch, so while a manager exists a later
      // command's fields have no effect, except for resonance_audio.
      if (ClatterManager.instance == null) {
        // Settings.
        AudioGenerator.maxNumAudioEvents = max_num_events;

        AudioEvent.simulationAmp = simulation_amp;

        Impact.preventDistortion = prevent_impact_distortion;
        Impact.clampContactTime = clamp_impact_contact_time;
        Impact.minTimeBetweenImpacts = min_time_between_impacts;
        Impact.maxTimeBetweenImpacts = max_time_between_impacts;

        Scrape.scrapeAmp = scrape_amp;
        Scrape.maxSpeed = max_scrape_speed;
        ScrapeMaterialData.roughnessRatioExponent = roughness_ratio_exponent;

        ClatterObject.minSpeed = min_collision_speed;
        ClatterObject.areaNewCollision = area_new_collision;
        ClatterObject.scrapeAngle = scrape_angle;
        ClatterObject.impactAreaRatio = impact_area_ratio;
        ClatterObject.rollAngularSpeed = roll_angular_speed;
        ClatterObject.maxContactSeparation = max_contact_separation;
        ClatterObject.filterDuplicates = filter_duplicates;
        ClatterObject.maxNumContacts = max_num_contacts;
        ClatterObject.rollSubstitute = roll_substitute;
        // The default object data is built from the environment fields, with ID 0 and the impact
        // material looked up at environment_size.
        ClatterObject.defaultObjectData = new ClatterObjectData(0, ImpactMaterialData.GetImpactMaterial(environment_impact_material, environment_size),
                               environment_amp, environment_resonance, environment_mass);

        Sound.timeout = sound_timeout;
        Sound.spatialize = resonance_audio;

        ScrapeSound.loop = loop_scrape_audio;

        // Create a Clatter Manager object and initialize it.
        GameObject go = new GameObject();
        go.transform.parent = SimulationManager.Instance.sceneRoot.transform;
        go.name = "ClatterManager";
        // Both static flags are set before AddComponent, which in Unity runs the new component's
        // Awake immediately.
        ClatterManager.adjustAudioSettings = false;
        ClatterManager.auto = false;
        ClatterManager cm = go.AddComponent<ClatterManager>();
        cm.generateRandomSeed = generate_random_seed;
        cm.seed = random_seed;
        cm.OnAwake();

        // Each event receives both methods in this order, so a step through either path calls
        // OnFixedUpdate and then OnUpdate.
        NetworkManager.onSimulatePhysics += ClatterManager.instance.OnFixedUpdate;
        NetworkManager.onSimulatePhysics += ClatterManager.instance.OnUpdate;
        StepPhysics.onStep += ClatterManager.instance.OnFixedUpdate;
        StepPhysics.onStep += ClatterManager.instance.OnUpdate;

        // The command that created the manager removes the step hooks and its own handler.
        ClatterManager.instance.onDestroy += OnDestroy;
      } else {
        ClatterManager.instance.OnAwake();
        // A later command removes its own resonance handler; its removal of the hooks finds them gone.
        ClatterManager.instance.onDestroy += OnDestroy;
      }

      // Set events for resonance audio.
      if (resonance_audio) {
        // Each call with resonance_audio true adds this command's handler, including calls made
        // after the manager already exists; each is removed when the manager is destroyed.
        Sound.onCreate += OnCreateResonanceAudio;
      }

      isDone = true;
    }

    private void OnDestroy() {
      // Reads ClatterManager.instance, so it relies on that instance still being set when
      // onDestroy fires.
      NetworkManager.onSimulatePhysics -= ClatterManager.instance.OnFixedUpdate;
      NetworkManager.onSimulatePhysics -= ClatterManager.instance.OnUpdate;
      StepPhysics.onStep -= ClatterManager.instance.OnFixedUpdate;
      StepPhysics.onStep -= ClatterManager.instance.OnUpdate;

      // Matches the check in Do, so only a command that added its handler removes it. The delegate
      // is bound to this command object.
      if (resonance_audio) {
        Sound.onCreate -= OnCreateResonanceAudio;
      }
    }

    void OnCreateResonanceAudio(Sound sound, AudioSource audioSource) {
      // Makes the source fully 3D, routes it through the shared mixer group with occlusion
      // enabled, and keeps Unity reverb zones from affecting it.
      var rs = audioSource.gameObject.GetOrAddComponent<ResonanceAudioSource>();
      audioSource.outputAudioMixerGroup = Singleton<AudioSourceManager>.Instance.AudioMixerGroup;
      audioSource.spatialize = true;
      audioSource.spatializePostEffects = true;
      audioSource.spatialBlend = 1;
      audioSource.bypassReverbZones = true;
      rs.occlusionEnabled = true;
    }
  }
}
