/*
 * Scene component that hands its inspector-assigned channels and audio assets to AudioManager in
 * Awake and initializes persistence there. It then plays the playOnStart trigger in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Audio;

namespace Utility.Audio
{
    public class AudioManagerKickstarter : MonoBehaviour
    {
        public AudioChannel[] audioChannelTable;
        public MixedAudioBase[] audioTable;
        public AudioTrigger playOnStart = AudioTrigger.MUSIC_MENU;

        public void Awake()
        {
            AudioManager.Instance.Initialize(this);
            Utility.Persistence.PersistenceManager.Initialize();
        }

        public void Start()
        {
            AudioManager.Instance.Play(playOnStart);
        }
    }
}
