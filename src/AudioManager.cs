/*
 * Plays the game's sound effects as one-shots on one AudioSource, and turns all sound on or off by
 * stepping the global AudioListener.volume 20 times. AudioSwitch sets the fade direction and
 * records the new state in SoundOn. Start must run before any play method, since it fetches the
 * AudioSource they use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public GameManager2 gameManager;
    public AudioClip[] notes;
    public AudioClip ding;
    public AudioClip onePlayerWin;
    public AudioClip gooseClip;
    public AudioClip applaud;
    public AudioClip buttonDown;
    public AudioClip buttonUp;
    private AudioSource audioPlayer;
    public bool SoundOn;
    // The running fade, stopped when another starts so that two fades never run together.
    private IEnumerator fade;
    private void Start()
    {
        audioPlayer = GetComponent<AudioSource>();
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager2>();
        SoundOn = true;
    }
    public void PlayOnePlayerWin()
    {
        audioPlayer.PlayOneShot(onePlayerWin, 0.7f);
    }
    public void ButtonDown()
    {
        audioPlayer.PlayOneShot(buttonDown, 0.7f);
    }
    public void ButtonUp()
    {
        audioPlayer.PlayOneShot(buttonUp);
    }
    public void Applaud()
    {
        audioPlayer.PlayOneShot(applaud, 0.5f);
    }
    public void Goose()
    {
        audioPlayer.PlayOneShot(gooseClip, 0.3f);
    }

    public void Ding()
    {
        audioPlayer.PlayOneShot(ding, .8f);
    }
    public void PlayNote(int note, float volume)
    {
        // note must lie from 0 to notes.Length - 1, or the array index throws.
        audioPlayer.PlayOneShot(notes[note], volume);
    }

    public void AudioSwitch(bool audioSwitch)
    {
        if (fade != null) StopCoroutine(fade);
        // Fade-in takes .3 seconds and plays the button-up click partway through; fade-out takes
        // .5 seconds and makes no click.
        if (audioSwitch)
        {
            StartCoroutine(fade = Fade(0, .3f, true));
            SoundOn = true;
        }
        else
        {
            StartCoroutine(fade = Fade(1, .5f, true));
            SoundOn = false;
        }
    }

    public void AudioSwitch(bool audioSwitch, bool fromLoadSettings)
    {
        if (audioSwitch)
        {
            // When loading settings, the volume jumps straight to its end value with no fade or
            // click.
            if(!fromLoadSettings)
            {
                StartCoroutine(Fade(0, .3f, !fromLoadSettings));
            }
            else
            {
                AudioListener.volume = 1;
            }
            SoundOn = true;
        }
        else
        {
            if (!fromLoadSettings)
            {
                StartCoroutine(Fade(1, .5f, !fromLoadSettings));
            }
            else
            {
                AudioListener.volume = 0;
            }
            SoundOn = false;
        }
    }
    IEnumerator Fade(int mode, float wait, bool playFeedback)
    {
        // Mode 1 ramps down to zero and mode 0 ramps up to one; any other mode does nothing. Steps
        // come from the volume at the start, so an interrupted fade resumes from where it stopped.
        if (mode == 1)
        {
            float currentVolume = AudioListener.volume;
            for (int i = 0; i < 20; i++)
            {
                // Example: from 0.8, each step removes 0.04 and waits .5 / 20 = 0.025 seconds.
                AudioListener.volume -= currentVolume / 20;
                yield return new WaitForSeconds(wait / 20);
            }
        }
        else if (mode == 0)
        {
            float currentVolume = AudioListener.volume;
            for (int i = 0; i < 20; i++)
            {
                // At i = 10, a fade from 0 has reached 0.5, so the click is heard at half volume.
                if (i == 10 & playFeedback)
                {
                    ButtonUp();
                }
                AudioListener.volume += (1 - currentVolume) / 20;
                yield return new WaitForSeconds(wait / 20);
            }
        }
    }
}
