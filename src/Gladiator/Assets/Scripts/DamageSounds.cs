/*
 * Plays a random clip from hitSounds, either through this object's AudioSource or as a one-off
 * clip at a world position. Only the two public methods are callable from other classes. The first
 * plays on the own source when this object is the local player. The second plays at this object's
 * position when its Photon view is locally owned. A missing or empty clip array logs an error
 * instead of playing.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DamageSounds : MonoBehaviour
{
    public AudioClip[] hitSounds;
    public AudioSource me;
    // Use this for initialization
    void Start()
    {
        // The AudioSource is guaranteed by RequireComponent; before Start runs, me stays unset
        // unless assigned in the inspector.
        me = GetComponent<AudioSource>();
    }

    void PlayHitSoundAtPoint(Vector3 worldSpacePosition)
    {
        if (hitSounds == null || hitSounds.Length == 0)
        {
            Debug.LogError("No audio for DamageSounds on " + this.name);
            return;
        }
        // Picks an index in [0, Length) because Next excludes its upper bound; a single clip skips
        // the generator.
        int rdm = hitSounds.Length > 1 ? new System.Random().Next(0, hitSounds.Length) : 0;
        AudioSource.PlayClipAtPoint(hitSounds[rdm], worldSpacePosition);
    }

    void PlayHitSound()
    {
        // Without a source, for example before Start has filled me, nothing plays and no error is
        // logged.
        if (me == null)
        {
            return;
        }
        if (hitSounds == null || hitSounds.Length == 0)
        {
            Debug.LogError("No audio for DamageSounds on " + this.name);
            return;
        }
        int rdm = hitSounds.Length > 1 ? new System.Random().Next(0, hitSounds.Length) : 0;
        me.PlayOneShot(hitSounds[rdm]);
    }


    void PlayHitSoundAtSource()
    {
        PlayHitSoundAtPoint(transform.position);
    }


    public void PlayHitSoundIfPlayer()
    {
        if (gameObject == CharacterStats.localPlayerInstance)
        {
            PlayHitSound();
        }
    }

    public void PlayHitSoundAtSourceIfMine()
    {
        // Plays the sound at this object's position, which AudioSource.PlayClipAtPoint does
        // through a temporary source.
        if (gameObject.GetPhotonView().isMine)
        {
            PlayHitSoundAtSource();
        }
    }
}
