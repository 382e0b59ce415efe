/*
 * Runs a zombie outbreak. Start infects one random living CountryBall that has no RepulsiveObject
 * and starts the moaning sound. createZombie turns a ball into a zombie by adding a
 * ZombieBehaviour that points back to this outbreak. Update drops zombies whose behaviour has been
 * destroyed, adding data.score for each one. When none are left, it adds the happiness reward and
 * destroys the outbreak.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ZombieApocalypse : MonoBehaviour
{
    public CrisisData data;
    public Texture2D zombieLook;
    public AnimationClip transformAnimation;
    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip biteAnimation;
    public List<ZombieBehaviour> patientList;

    public GameObject particleEffect;
    public AudioSource moaningSFX;
    public AudioClip attackSFX;

    void Start()
    {
        patientList = new List<ZombieBehaviour>();

        CountryBall patient = null;
        List<CountryBall> candidates = new List<CountryBall>();
        
        foreach (CountryBall ball in CountryBall.list)
        {
            if (ball.hp > 0 && ball.GetComponent<RepulsiveObject>() == null)
            {
                candidates.Add(ball);
            }
        }
        // If no ball qualifies, no zombie is made, so the first Update finds the list empty and
        // ends the outbreak.
        if (candidates.Count > 0)
        {
            patient = candidates[Random.Range(0, candidates.Count)];
        }
        if (patient != null)
        {
            createZombie(patient);
        }

        moaningSFX.volume = MusicSoundController.soundVolume;
        // The sound stays silent when the volume is zero.
        if (moaningSFX.volume>0)
        {
            moaningSFX.Play();
        }
    }

    public void createZombie(CountryBall ball)
    {
        ZombieBehaviour behaviour = ball.gameObject.AddComponent<ZombieBehaviour>();
        behaviour.apocalypse = this;
        ball.updateAnimation();
        patientList.Add(behaviour);
        GameObject eff = Instantiate(particleEffect);
        eff.transform.position = behaviour.transform.position;
        eff.transform.rotation = behaviour.transform.rotation;
    }

    void Update()
    {
        for (int i = 0; i < patientList.Count; i++)
        {
            if (patientList[i] == null)
            {
                // Destroyed components compare equal to null. Stepping i back keeps the element
                // that shifted into slot i from being skipped.
                patientList.RemoveAt(i);
                GameController.instance.score += data.score;
                i--;
            }
        }

        if (patientList.Count == 0)
        {
            RepulsiveObject rep = GetComponent<RepulsiveObject>();

            GameController.instance.happiness += rep.data.happinessEarn;
            Destroy(gameObject);
        }
    }
}
