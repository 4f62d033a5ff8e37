using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    EventInstance oceanCalm;
    EventInstance oceanStorm;
    EventInstance oceanUnderwater;
    EventInstance wind;
    EventInstance shipCreak;
    EventInstance music;
    EventInstance pinger;
    EventInstance thunderClose;
    EventInstance thunderDistant;
    EventInstance lightning;
    EventInstance underwaterFilter;
    EventInstance surfaceFilter;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    private void Start()
    {
        oceanCalm = RuntimeManager.CreateInstance("event:/SFX/Environment/OceanCalm01");
        oceanStorm = RuntimeManager.CreateInstance("event:/SFX/Environment/OceanStorm01");
        oceanUnderwater = RuntimeManager.CreateInstance("event:/SFX/Environment/Underwater01");
        shipCreak = RuntimeManager.CreateInstance("event:/SFX/Ship/CreakShip");
        music = RuntimeManager.CreateInstance("event:/MUSIC/Strings");
        wind = RuntimeManager.CreateInstance("event:/SFX/Environment/WindHeavy01");
        pinger = RuntimeManager.CreateInstance("event:/SFX/Ship/PingRadar01");
        thunderClose = RuntimeManager.CreateInstance("event:/SFX/Environment/ThunderClose01");
        thunderDistant = RuntimeManager.CreateInstance("event:/SFX/Environment/ThunderDistant01");
        lightning = RuntimeManager.CreateInstance("event:/SFX/Environment/Lightning01");
        surfaceFilter = RuntimeManager.CreateInstance("snapshot:/Surface");
        underwaterFilter = RuntimeManager.CreateInstance("snapshot:/Underwater");

        PlayStormAmbient();
        PlayShipAmbient();

        music.start();

        surfaceFilter.start();
    }

    // plays a oneshot attached to the target object, or unattached when no target is given
    public void PlayOneShot(GameObject target, string path)
    {
        if (target != null) RuntimeManager.PlayOneShotAttached(path, target);
        else RuntimeManager.PlayOneShot(path);
    }
    
    // transition to the title screen ambient sounds
    public void PlayMainMenuAmbient()
    {
        oceanStorm.stop(STOP_MODE.ALLOWFADEOUT);
        oceanCalm.start();
        music.start();
    }

    // play music track
    public void PlayMusic()
    {
        music.start();
    }

    // begins wind sound
    public void PlayWind()
    {
        wind.start();
    }

    // triggers a thunder sound based on its distance
    public void PlayThunder(float dist)
    {
        // close thunder within 4000 units, otherwise distant thunder
        if ( dist <= 4000 ) thunderClose.start();
        else thunderDistant.start();
    }

    // randomize selection of lightning sounds
    public void PlayLightning(float volume)
    {
        var rng = Random.Range(1, 4);
        lightning.release();
        lightning = RuntimeManager.CreateInstance($"event:/SFX/Environment/Lightning0{rng}");
        lightning.setVolume(volume);
        lightning.start();
    }

    // play creak ambience from ship object
    public void PlayShipAmbient()
    {
        GameObject ship = GameObject.Find("SS_Hope");
        RuntimeManager.AttachInstanceToGameObject(shipCreak, ship.transform, ship.GetComponent<Rigidbody>());
        shipCreak.start();
    }

    // heavy storm ambient
    public void PlayStormAmbient()
    {
        oceanCalm.stop(STOP_MODE.ALLOWFADEOUT);
        oceanStorm.setVolume(0.5f);
        oceanStorm.start();
    }

    // activates underwater listener filter
    public void PlayUnderwaterAmbient()
    {
        underwaterFilter.start();
        oceanUnderwater.start();
    }

    // transition audio filter between above and below water
    public void SetAudioFilter(bool underWater)
    {
        // swap audio filter
        if (underWater)
        {
            surfaceFilter.stop(STOP_MODE.ALLOWFADEOUT);
            PlayUnderwaterAmbient();
        }
        else
        {
            underwaterFilter.stop(STOP_MODE.ALLOWFADEOUT);
            oceanUnderwater.stop(STOP_MODE.ALLOWFADEOUT);
            surfaceFilter.start();
        }
    }

    // toggles pinger sound to play when a lure is activated
    public void SetPinger(bool enabled)
    {
        if (enabled) pinger.start();
        else pinger.stop(STOP_MODE.IMMEDIATE);
    }
}
