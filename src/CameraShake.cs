using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float test = 1.0f;
    public float frequency = 25.0f;
    public float recoverySpeed = 1.5f;
    float traumaExponent = 2;

    Vector3 maximumTranslationShake = Vector3.one * 0.5f; //    Maximum movement we want for the camera
    Vector3 maximumAngularShake = Vector3.one * 2;        //    Maximum rotation we want for the camera
    float seed;                                           //    Unique seed to use when generating shake on each axis
    float trauma;                                         //    Trauma is a normlised value from 0-1
    Vector3 pos, offset;                                  //    Rest position and the shake offset added to it
    Quaternion rot, shakeRot;

    void Start()
    {
        seed = Random.value;
        rot = this.transform.localRotation;
        shakeRot = this.transform.localRotation;
    }

    void LateUpdate()
    {
        // Squaring makes shake fade faster than trauma: trauma 0.5 gives 0.25.
        float shake = Mathf.Pow(trauma, traumaExponent);

        // The camera rests where it stood before the last shake, unless something (the follow) has moved it since.
        if (this.transform.localPosition != pos + offset) pos = this.transform.localPosition;

        // Perlin output is mapped from 0..1 to -1..1; seed offsets 5 and 6 keep x and y
        // independent, and z does not shake.
        offset = new Vector3(maximumTranslationShake.x * (Mathf.PerlinNoise(seed + 5, Time.time * frequency) * 2 - 1),
                             maximumTranslationShake.y * (Mathf.PerlinNoise(seed + 6, Time.time * frequency) * 2 - 1)) * shake;
        transform.localPosition = pos + offset;

        // At 1.5 per second, full trauma decays in about 0.67 s.
        trauma = Mathf.Clamp01(trauma - recoverySpeed * Time.deltaTime);
    }

    public void InduceStress(float stress)
    {
        // Stress adds up but trauma is capped at 1.
        trauma = Mathf.Clamp01(trauma + stress);
    }
}
