/*
 * Player settings for audio volumes and keyboard bindings, stored by PersistenceManager with
 * binary serialization. Volume setters push the new value to AudioManager at once and key setters
 * only store it; neither saves, so callers use PersistenceManager.SaveSettings. Initialize fills
 * defaults for a new file and Apply restores audio after loading.
 */
using UnityEngine;
using System;
using InControl;
using Utility.Persistence;
using Utility.Audio;

namespace Utility.Persistence
{
	[Serializable]
	public class Settings
	{
		public float MusicVolume
		{
			get { return musicVolume; }
			set
			{
				musicVolume = value;
				AudioManager.Instance.SetVolumeNormalized(AudioChannelID.Music, value);
			}
		}
		private float musicVolume;

		public float AmbienceVolume
		{
			get { return ambienceVolume; }
			set
			{
				ambienceVolume = value;
				AudioManager.Instance.SetVolumeNormalized(AudioChannelID.Ambience, value);
			}
		}
		private float ambienceVolume;

		public float SfxVolume
		{
			get { return sfxVolume; }
			set
			{
				sfxVolume = value;
				AudioManager.Instance.SetVolumeNormalized(AudioChannelID.SFX, value);
			}
		}
		private float sfxVolume;

		public Key BombKey
		{
			get { return bombKey; }
			set
			{
				bombKey = value;
			}
		}
		private Key bombKey;

		public Key SpecialKey
		{
			get { return specialKey; }
			set
			{
				specialKey = value;
			}
		}
		private Key specialKey;

		public Key AbilityKey
		{
			get { return abilityKey; }
			set
			{
				abilityKey = value;
			}
		}
		private Key abilityKey;


		public Key[] MovementKeys
		{
			get { return movementKeys; }
			set
			{
				movementKeys = value;
			}
		}
		private Key[] movementKeys;

		public Key[] TimerKeys
		{
			get { return timerKeys; }
			set
			{
				timerKeys = value;
			}
		}
		private Key[] timerKeys;

		public bool HasDefaultKeys
		{
			get
			{
				// Reads movementKeys 0 to 3 and timerKeys 0 and 1, so both arrays must be set with
				// at least those lengths.
				return (bombKey == Key.Space)
					&& (specialKey == Key.S)
					&& (abilityKey == Key.D)
					&& (movementKeys[0] == Key.UpArrow) && (movementKeys[1] == Key.LeftArrow) && (movementKeys[2] == Key.DownArrow) && (movementKeys[3] == Key.RightArrow)
					&& (timerKeys[0] == Key.PadPlus) && (timerKeys[1] == Key.PadMinus);
			}
		}

		public void Initialize()
		{
			// Sets the backing fields directly, so AudioManager is not told here.
			musicVolume = 0.75f;
			ambienceVolume = 0.7f;
			sfxVolume = 0.7f;
			
			InitializeKeys();
		}

		private void InitializeKeys()
		{
			bombKey = Key.Space;
			specialKey = Key.S;
			abilityKey = Key.D;
			movementKeys = new[] { Key.UpArrow, Key.LeftArrow, Key.DownArrow, Key.RightArrow };
			timerKeys = new[] { Key.PadPlus, Key.PadMinus };

			// Saves through PersistenceManager, which writes its own static settings, so this
			// instance must already be the one it holds.
			PersistenceManager.SaveSettings();
		}

		public void Apply()
		{
			AudioManager.Instance.SetVolumeNormalized(AudioChannelID.Music, musicVolume);
			AudioManager.Instance.SetVolumeNormalized(AudioChannelID.Ambience, ambienceVolume);
			AudioManager.Instance.SetVolumeNormalized(AudioChannelID.SFX, sfxVolume);

			// A loaded file without movement keys gets all default bindings and is then saved.
			if (movementKeys == null)
			{
				InitializeKeys();
			}
		}
	}
}
