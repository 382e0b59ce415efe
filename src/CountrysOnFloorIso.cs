/*
 * Lays out country characters with random flags on a staggered grid across area, parenting them to
 * this object. Rows run along z, and each odd row holds one extra character shifted half a cell.
 * OnDrawGizmos repeats the same layout as wire spheres, so any change to the grid formula must be
 * made in both places.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;


public class CountrysOnFloorIso : MonoBehaviour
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

    public int rows = 3;
    public int cols = 3;

    void Start()
    {

        List<CountryData> countries = new List<CountryData>();
        countries.AddRange(MainData.countryList);
        countries.AddRange(MainData.countryExtraList);

        // Rows are spread evenly from the near edge to the far edge of area.y, with row y at
        // fraction y / (rows - 1).
        for (int y = 0; y < rows; y++)
        {
            //最後の列はずれる
            for (int x = 0; x < (cols + y % 2); x++)
            {
                
                Vector3 localPoint = new Vector3();

                localPoint.z = Mathf.Lerp(-area.y / 2.0f, area.y / 2.0f, y / (rows - 1.0f));
                if (y % 2 == 0)
                {
                    // Even rows sit at cell centres and odd rows at cell edges. With cols 3, even
                    // rows use fractions 1/6, 1/2 and 5/6, while odd rows use 0, 1/3, 2/3 and 1
                    // and so span the full width.
                    localPoint.x = Mathf.Lerp(-area.x / 2.0f, area.x / 2.0f, (x + 0.5f) / cols);
                }
                else
                {
                    localPoint.x = Mathf.Lerp(-area.x / 2.0f, area.x / 2.0f, x / (cols*1.0f));
                }


                //点がみつかったら
                CountryBallBackground c = GameObject.Instantiate(countrySource);
                c.transform.position = transform.TransformPoint(localPoint);
                // SetParent keeps the world position computed from the local point.
                c.transform.SetParent(transform);
                //ランダムみたいに国の旗を入れる
                c.setCountry(countries[UnityEngine.Random.Range(0,countries.Count)]);

            }
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Draws the area outline, then a unit-radius wire sphere at every grid slot that Start fills.
    /// </summary>
    void OnDrawGizmos()
    {

        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2.0f), transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2.0f), transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2.0f), transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2.0f), transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2.0f));

        for (int y = 0; y < rows; y++)
        {
            //最後の列はずれる
            for (int x = 0; x < (cols + y % 2); x++)
            {
                
                Vector3 localPoint = new Vector3();

                localPoint.z = Mathf.Lerp(-area.y / 2.0f, area.y / 2.0f, y / (rows - 1.0f));
                if (y % 2 == 0)
                {
                    localPoint.x = Mathf.Lerp(-area.x / 2.0f, area.x / 2.0f, (x + 0.5f) / cols);
                }
                else
                {
                    localPoint.x = Mathf.Lerp(-area.x / 2.0f, area.x / 2.0f, x / (cols*1.0f));
                }


                Gizmos.DrawWireSphere(transform.TransformPoint(localPoint), 1.0f);

            }
        }

    }
}
