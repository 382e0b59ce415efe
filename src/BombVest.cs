/*
 * Counts down a bomb carried by a CountryBall, has the wearer shout a line, then blows it up.
 * Update advances a scaled timer. Two seconds before waitTime it picks one line from TextManager
 * and has the wearer speak it. Once waitTime has passed, it shows a failure line, damages every
 * other ball within radius, spawns the explosion, kills the wearer, lowers GameController
 * happiness and removes the parent RepulsiveObject. Start and OnDestroy keep the component
 * registered as a crisis for its lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombVest : MonoBehaviour {

    public CrisisData data;
    private float timer;
    private bool spoken;
    public GameObject explosionVF;
    public float waitTime=15f;
    public float happiness = 0.08f;
    public float damage = 5f;
    public float radius = 18f;
    public string[] speaks = new string[]{
        "Deus vult!",
        "Allahu akbar!",
        "hail Hydra!",
        "For the Motherland",
    };

    public string[] messages;
	// Use this for initialization
	void Start () {
        GameController.registerCrisis(this);
	}
    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

 	// Update is called once per frame
	void Update () {
        // The timer runs at frame time times getLearningLerp(0.1, 1). At a factor of 0.5, the
        // default 15-second wait takes 30 seconds.
        timer += Time.deltaTime * GameController.instance.getLearningLerp(0.1f, 1f);
	    if (timer>waitTime-2 && !spoken)
        {
            CountryBall wearer = GetComponentInParent<CountryBall>();
            var list = new List<string>();
            print(data.name + ":  " + TextManager.CheckListExist(data.name));
            // Common lines and the wearer's country lines are pooled. The int Random.Range
            // excludes list.Count, so every pooled line can be chosen, and the pool needs at least
            // one line.
            list.AddRange(TextManager.GetList(data.name,"enemy","common"));
            list.AddRange(TextManager.GetList(data.name, "enemy", wearer.getCountry().name));
            
            GameController.instance.countrySpeak(GetComponentInParent<CountryBall>(), list[Random.Range(0, list.Count)]);
            spoken = true;
        }
        if (timer>waitTime)
        {
            var list = TextManager.GetList(data.name, "player_fail", "common");
            GameController.instance.uiLibrary.upperTextBubble.showText(list[Random.Range(0, list.Count)], false);
            CountryBall b = GetComponentInParent<CountryBall>();
            foreach (CountryBall ball in CountryBall.list)
            {
                // The wearer itself is skipped, so it takes no damage from its own blast.
                if (b != ball && Vector3.Distance(b.transform.position, ball.transform.position) < radius)
                {
                    ball.damage(new DamageData()
                    {
                        damage = damage,
                        sender = b,
                    });
                }
            }

            Instantiate(explosionVF, b.transform.position, b.transform.rotation);

            b.die();
            GameController.instance.happiness -= happiness;
            Destroy(GetComponentInParent<RepulsiveObject>());
        }
	}
}
