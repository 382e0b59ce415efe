/*
 * Fills a rectangle with country characters that get random flags, placing them by rejection
 * sampling, then animates a set of listed transforms. Those transforms are snapped to their start
 * positions and, after one second, eased to their end positions. The characters become children of
 * this object, and flags are drawn from the main and extra country lists combined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;


public class CountriesOnFloor : MonoBehaviour
{
    [System.Serializable]
    public class TransformItem
    {
        public Transform target;
        public Vector3 startPosition;
        public Vector3 endPosition;
    }

    public CountryBallBackground countrySource;
    public TransformItem[] items;

    public Vector2 area = new Vector2(5.0f,5.0f);
    public int num = 100;
    public float radius = 12.0f;
    public float duration = 2.0f;

    void Start()
    {

        List<CountryBallBackground> countryList = new List<CountryBallBackground>();

        List<CountryData> cl = new List<CountryData>();
        cl.AddRange(MainData.countryList);
        cl.AddRange(MainData.countryExtraList);

        for (int i = 0; i < num; i++)
        {
            Vector3 point = new Vector3();
            // Fresh random points are drawn until one lies at least radius from every character
            // placed so far, measured in the world. When a hundred tries find none, the area is
            // full and no more characters are placed.
            bool intersect = true;
            for (int tries = 0; tries < 100; tries++)
            {
                point.x = Mathf.Lerp(-area.x / 2.0f, area.x / 2.0f, UnityEngine.Random.value);
                point.z = Mathf.Lerp(-area.y / 2.0f, area.y / 2.0f, UnityEngine.Random.value);

                intersect = false;
                foreach (CountryBallBackground c in countryList)
                {
                    if (Vector3.Distance(transform.TransformPoint(point), c.transform.position) < radius)
                    {
                        intersect = true;
                        break;
                    }
                }
                if (!intersect)
                {
                    break;
                }
            }
            if (intersect)
            {
                break;
            }
            //点がみつかったら
            {
                CountryBallBackground c = GameObject.Instantiate(countrySource);
                c.transform.position = transform.TransformPoint(point);
                c.transform.localEulerAngles = new Vector3(0.0f, UnityEngine.Random.Range(-20f, 20f), 0.0f);
                // SetParent keeps the world position set above. The flag chosen next uses the int
                // overload of Random.Range, whose upper bound is excluded, so any entry of cl can
                // be picked.
                c.transform.SetParent(transform);

                //ランダムみたいに国の旗を入れる
                c.setCountry( cl[UnityEngine.Random.Range(0,cl.Count)]);

                countryList.Add(c);
            }
        }


        // The coroutine is started by its name string, so renaming startAnimation requires
        // changing this string too.
        StartCoroutine("startAnimation");
    }

    /// <summary>
    /// Places every item at its start at once and waits one second. It then tweens all items
    /// together to their ends over duration with OutCirc, which moves fast at first and slows into
    /// place.
    /// </summary>
    IEnumerator startAnimation(){
        foreach (var item in items){
            item.target.position = item.startPosition;
        }
        yield return new WaitForSeconds(1.0f);
        foreach (var item in items){
            item.target.DOMove(item.endPosition, duration).SetEase(Ease.OutCirc);
        }
    }

    /// <summary>
    /// Outlines area as a rectangle in this object's local XZ plane, the same region the points are
    /// sampled from.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2.0f), transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2.0f), transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2.0f), transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2.0f), transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2.0f));

    }
}
