using UnityEngine;
using NetMQ;
using Google.FlatBuffers;
using FBOutput;
using AudioSource = UnityEngine.AudioSource;

namespace TDW
{
    /// <summary>
    /// Reports that its clip has finished with one AudioSourceDone message, then destroys its own
    /// GameObject.
    /// </summary>
    public class TdwAudioSource : MonoBehaviour
    {
        [HideInInspector]
        public int id;

        public bool IsPlaying
        {
            get
            {
                return audioSource.isPlaying;
            }
        }

        AudioSource audioSource;


        public void Init(int id)
        {
            this.id = id;

            audioSource = GetComponent<AudioSource>();

            NetworkManager.onSimulatePhysics += OnSimulatePhysics;
        }

        /// <summary>
        /// This is polled every physics step. On the first step the source isn't playing, this
        /// handler is swapped for the output handler, so the done message is queued only once.
        /// </summary>
        void OnSimulatePhysics()
        {
            //Finished playing, send a message to the build and destroy this GameObject
            if (!audioSource.isPlaying)
            {
                NetworkManager.onSimulatePhysics -= OnSimulatePhysics;
                NetworkManager.getOutputData += GetOutputData;
            }
        }

        /// <summary>
        /// This unsubscribes itself before destroying the object, so exactly one message carries
        /// this id.
        /// </summary>
        void GetOutputData(ref NetMQMessage message)
        {
            var fbb = new FlatBufferBuilder(1);
            var data = AudioSourceDone.CreateAudioSourceDone(fbb, id);
            AudioSourceDone.FinishAudioSourceDoneBuffer(fbb, data);
            message.Append(fbb.SizedByteArray());

            NetworkManager.getOutputData -= GetOutputData;
            Destroy(gameObject);
        }

        /// <summary>
        /// The handlers are removed again here in case the object is destroyed while still playing
        /// or before its done message is sent.
        /// </summary>
        void OnDestroy()
        {
            if (audioSource != null && audioSource.clip != null)
            {
                Destroy(audioSource.clip);
            }

            NetworkManager.onSimulatePhysics -= OnSimulatePhysics;
            NetworkManager.getOutputData -= GetOutputData;
        }
    }
}
