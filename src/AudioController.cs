/*
 * Plays background music and sound effects through one AudioSource on a persistent object that
 * other code reaches through the static instance. Awake publishes the instance. Start then keeps
 * the object across scene loads, applies the stored sound setting and picks the opening audio from
 * the profile's IsNewProfile value. PlaySound maps a fixed sound name to a slot in one of the
 * inspector-filled clip arrays and plays it as a one-shot over the current music. PlayMusic swaps
 * the source's main clip and records its index in playingIndex, which IsPlaying reads.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake, so if a second controller wakes it takes over this reference.
    /// </summary>
    [NonSerialized]
    public static AudioController instance;

    /// <summary>
    /// Music tracks for PlayMusic by index; slots 5 and 6 are also played as one-shots by PlaySound
    /// for "win" and "lose".
    /// </summary>
    public AudioClip[] bgAudio;

    public AudioClip[] buttonAudio;

    public AudioClip[] damageAudio;

    public AudioClip[] enhanceAudio;

    public AudioClip[] reducedAudio;

    public AudioClip[] enemyAudio;

    public AudioClip[] storyAudio;

    /// <summary>
    /// Index of the last track started by PlayMusic; the constructor sets -1 so that no valid index
    /// matches before the first call.
    /// </summary>
    private int playingIndex;

    public AudioController()
    {
        playingIndex = -1;
    }

    public virtual void Awake()
    {
        // Set in Awake rather than Start so that other objects' Start methods, which Unity runs
        // after every Awake in the scene, can already use the instance.
        instance = this;
    }

    public virtual void Start()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        // A stored Sound value of 1 disables the AudioSource component; any other value, including
        // the 0 that GetInt returns for a missing key, leaves it as set in the scene.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            ((UnityEngine.AudioSource)gameObject.GetComponent(typeof(UnityEngine.AudioSource))).enabled =
                false;
        }

        // A profile value of 0 stops any clip already on the source and plays the opening story
        // one-shot; 1 starts music track 0; any other value leaves playback as it is.
        if (DataManager.player.IsNewProfile == 0)
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.Stop();
            PlaySound("startStory");
        }
        else if (DataManager.player.IsNewProfile == 1)
        {
            PlayMusic(0);
        }
    }

    /// <summary>
    /// Each name is tested on its own and maps to a fixed array slot; a name not listed plays
    /// nothing. The arrays must be at least as long as the highest slot used, e.g. storyAudio needs
    /// 11 entries because "thunder" reads index 10, or that call throws IndexOutOfRangeException.
    /// </summary>
    public virtual void PlaySound(string sound)
    {
        if (sound == "tapskill")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(buttonAudio[0]);
        }

        if (sound == "confirm")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(buttonAudio[1]);
        }

        if (sound == "upgrade")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(buttonAudio[2]);
        }

        if (sound == "tapbutton")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(buttonAudio[3]);
        }

        if (sound == "potion")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(buttonAudio[4]);
        }

        if (sound == "hitHP")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enemyAudio[0]);
        }

        if (sound == "hitMP")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enemyAudio[1]);
        }

        if (sound == "incMonHP")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enemyAudio[2]);
        }

        if (sound == "restoreHP")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enemyAudio[3]);
        }

        if (sound == "damage001")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(damageAudio[0]);
        }

        if (sound == "damage002")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(damageAudio[1]);
        }

        if (sound == "damage003")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(damageAudio[2]);
        }

        if (sound == "enhance001")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enhanceAudio[0]);
        }

        if (sound == "enhance002")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enhanceAudio[1]);
        }

        if (sound == "enhance003")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enhanceAudio[2]);
        }

        if (sound == "enhance004")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(enhanceAudio[3]);
        }

        if (sound == "reduced001")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(reducedAudio[0]);
        }

        if (sound == "reduced002")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(reducedAudio[1]);
        }

        if (sound == "reduced003")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(reducedAudio[2]);
        }

        // Win and lose stingers come from the music array but play as one-shots, so the current
        // track keeps playing under them.
        if (sound == "win")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(bgAudio[5]);
        }
        else if (sound == "lose")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(bgAudio[6]);
        }

        if (sound == "scream")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[0]);
        }

        if (sound == "footstep")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[1]);
        }

        if (sound == "goodBook")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[2]);
        }

        if (sound == "badBook")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[3]);
        }

        if (sound == "kick")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[4]);
        }

        if (sound == "recovery")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[5]);
        }

        if (sound == "inWhiteCastle")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[6]);
        }

        if (sound == "bedroom")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[7]);
        }

        if (sound == "startStory")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[8]);
        }

        if (sound == "talkWithHat")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[9]);
        }

        if (sound == "thunder")
        {
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.PlayOneShot(storyAudio[10]);
        }
    }

    /// <summary>
    /// Compares only with the last index given to PlayMusic; it does not ask the AudioSource
    /// whether anything is actually playing.
    /// </summary>
    public virtual bool IsPlaying(int index)
    {
        return index == playingIndex;
    }

    public virtual void PlayMusic(int index)
    {
        // Repeat requests for the current track are ignored so the music does not restart; e.g.
        // after PlayMusic(2), another PlayMusic(2) does nothing while PlayMusic(3) switches
        // tracks.
        if (index != playingIndex)
        {
            playingIndex = index;
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.clip = bgAudio[index];
            ((AudioSource)gameObject.GetComponent(typeof(AudioSource))).audio.Play();
        }
    }
}
