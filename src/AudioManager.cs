/*
 * Owns the game's audio: one AudioSource on this object plays background music, and named child
 * objects hold the sound effects, the in-game loop and the menu loop. The mute setting lives in
 * PlayerPrefs under "MusicOff" and is applied through AudioListener.volume, the global listener
 * volume. Muting therefore silences every source at once instead of stopping any of them. Other
 * scripts reach it through the static instance and call PlaySoundEffect, PlaySoundEffectString or
 * the start, stop and pause methods for the two loops.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    bool isAudioOn;
    private AudioSource backgroundMusic;
    private AudioSource jump;
    private AudioSource fallWater;
    private AudioSource fallGarbage;
    private AudioSource fallSpace;
    private AudioSource gameOver;
    private AudioSource countdown;
    private AudioSource buttonPress;
    private AudioSource buyButton;
    private AudioSource bonusDiamonds;
    private AudioSource characterSwap;
    private AudioSource backgroundSwap;
    private AudioSource inGame;
    private AudioSource mainMenu;

    void Start()
    {
        // The first instance claims the static reference; later copies are left alive and do not
        // replace it.
        if (instance == null)
        {
            instance = this;
        }

        // GetAudio must run before anything plays, since every source field stays null until it is
        // filled here.
        GetAudio();
        UpdateMusic();

        // UpdateMusic has already applied this setting; this check repeats it for the value 1
        // only.
        if(PlayerPrefs.GetInt("MusicOff") == 1)
        {
            AudioListener.volume = 0.0f;
        }

        // Background music starts even when muted; at volume 0 it plays silently and becomes
        // audible as soon as SwitchAudio raises the volume.
        backgroundMusic.Play();
    }

    void GetAudio()
    {
        // Precondition: this object has its own AudioSource, plus children with exactly these
        // names, each with an AudioSource. FindChild returns null for a missing child, so
        // GetComponent on it throws.
        backgroundMusic = GetComponent<AudioSource>();
        jump = transform.FindChild("Jump").GetComponent<AudioSource>();
        fallWater = transform.FindChild("FallWater").GetComponent<AudioSource>();
        fallGarbage = transform.FindChild("FallGarbage").GetComponent<AudioSource>();
        fallSpace = transform.FindChild("FallSpace").GetComponent<AudioSource>();
        gameOver = transform.FindChild("GameOver").GetComponent<AudioSource>();
        countdown = transform.FindChild("Countdown").GetComponent<AudioSource>();
        buttonPress = transform.FindChild("ButtonPress").GetComponent<AudioSource>();
        buyButton = transform.FindChild("BuyButton").GetComponent<AudioSource>();
        bonusDiamonds = transform.FindChild("BonusDiamonds").GetComponent<AudioSource>();
        characterSwap = transform.FindChild("CharacterSwap").GetComponent<AudioSource>();
        backgroundSwap = transform.FindChild("BackgroundSwap").GetComponent<AudioSource>();
        inGame = transform.FindChild("InGame").GetComponent<AudioSource>();
        mainMenu = transform.FindChild("MenuSound").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Toggles between mute and full volume and saves the choice so Start and UpdateMusic restore
    /// it on the next launch. It then asks the UI to redraw the music button.
    /// </summary>
    public void SwitchAudio()
    {
        if (isAudioOn)
        {
            isAudioOn = false;
            AudioListener.volume = 0.0f;
            PlayerPrefs.SetInt("MusicOff", 1);
        }
        else
        {
            isAudioOn = true;
            AudioListener.volume = 1.0f;
            PlayerPrefs.SetInt("MusicOff", 0);
        }

        UIController.Instance.UpdateMusicButton();
    }

    public void UpdateMusic()
    {
        // Any positive stored value counts as muted. A missing key reads as 0, so a fresh install
        // starts with audio on.
        if(PlayerPrefs.GetInt("MusicOff") > 0)
        {
            isAudioOn = false;
            AudioListener.volume = 0.0f;
        }
        else
        {
            isAudioOn = true;
            AudioListener.volume = 1.0f;
        }
    }

    public void PlaySoundEffect(SoundEffects effect)
    {
        switch(effect)
        {
            case SoundEffects.Jump:
                jump.Play();
                break;
            case SoundEffects.FallWater:
                fallWater.Play();
                break;
            case SoundEffects.FallGarbage:
                fallGarbage.Play();
                break;
            case SoundEffects.FallSpace:
                fallSpace.Play();
                break;
            case SoundEffects.GameOver:
                gameOver.Play();
                break;
            case SoundEffects.Countdown:
                countdown.Play();
                break;
            case SoundEffects.ButtonPress:
                buttonPress.Play();
                break;
            case SoundEffects.BuyButton:
                buyButton.Play();
                break;
            case SoundEffects.BonusDiamonds:
                bonusDiamonds.Play();
                break;
            case SoundEffects.CharacterSwap:
                characterSwap.Play();
                break;
            case SoundEffects.BackgroundSwap:
                backgroundSwap.Play();
                break;
        }
    }

    /// <summary>
    /// Uses the same mapping as PlaySoundEffect but is keyed by the exact, case-sensitive name; a
    /// string that matches no case plays nothing.
    /// </summary>
    public void PlaySoundEffectString(string effect)
    {
        switch (effect)
        {
            case "Jump":
                jump.Play();
                break;
            case "FallWater":
                fallWater.Play();
                break;
            case "FallGarbage":
                fallGarbage.Play();
                break;
            case "FallSpace":
                fallSpace.Play();
                break;
            case "GameOver":
                gameOver.Play();
                break;
            case "Countdown":
                countdown.Play();
                break;
            case "ButtonPress":
                buttonPress.Play();
                break;
            case "BuyButton":
                buyButton.Play();
                break;
            case "BonusDiamonds":
                bonusDiamonds.Play();
                break;
            case "CharacterSwap":
                characterSwap.Play();
                break;
            case "BackgroundSwap":
                backgroundSwap.Play();
                break;
        }
    }
    public void StartInGameSound()
    {
        inGame.Play();
    }
    public void StopInGameSound()
    {
        inGame.Stop();
    }
    public void PauseInGameSound()
    {
        inGame.Pause();
    }
    public void UnPauseInGameSound()
    {
        inGame.UnPause();
    }
    public void StartMenuSound()
    {

        // Calling this while the menu loop is playing leaves it running instead of restarting it
        // from the beginning.
        if (mainMenu.isPlaying)
        {
            // don't play the sound.
        }
        else
        {
            mainMenu.Play();
        }
    }
    public void StopMenuSound()
    {
        mainMenu.Stop();
    }
}
