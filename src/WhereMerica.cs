/*
 * Scatters total country characters over area and spreads them apart with repeated pairwise
 * pushes. Exactly one gets the america flag and waldoHat; the rest get other flags and random
 * extras. The camera renders into a 2048-square texture shown on testDisplay. Three seconds after
 * spawning, that texture is read back and written out as a PNG. Start yields between steps so the
 * work spans several frames, and OnDrawGizmos draws the relaxed points.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;

public class WhereMerica : MonoBehaviour
{
    private RenderTexture texture;
    public Camera cam;
    public CountryBallBackground countrySource;
    
    public UnityEngine.UI.RawImage testDisplay;
    public int total = 1000;
    public int perFrame = 1000;
    public Vector2 area = new Vector2(5.0f, 5.0f);
    public float radius = 12.0f;

    public CountryData america;
    public ObjectData waldoHat;

    private List<Vector3> pointList = new List<Vector3>();

    IEnumerator Start()
    {
        // Points lie in this object's local XZ plane and become world positions only when the
        // characters are spawned.
        for (int i = 0; i < total; i++)
        {
            Vector3 point = new Vector3();

            point.x = Mathf.Lerp(-area.x / 2.0f, area.x / 2.0f, UnityEngine.Random.value);
            point.z = Mathf.Lerp(-area.y / 2.0f, area.y / 2.0f, UnityEngine.Random.value);

            pointList.Add(point);
        }

        // Runs thirty relaxation passes. In each, every pair closer than radius is pushed apart by
        // a tenth of their difference per point, so two points 2 apart each move 0.2. Each pass
        // checks about total squared over two pairs and then yields a frame.
        for (int i = 0; i < 30; i++)
        {
            for (int g = 0; g < total; g++)
            {
                for (int h = g+1; h < total; h++)
                {
                    Vector3 dist = pointList[g] - pointList[h];
                    if(dist.magnitude < radius)
                    {
                        pointList[g] += dist * 0.1f;
                        pointList[h] -= dist * 0.1f;
                    }
                }
            }
            yield return null;
        }
        

        // The third argument is the depth buffer bit count (0, 16, 24 or 32). From here on cam
        // draws into this texture and the RawImage displays it.
        texture = new RenderTexture(2048, 2048, 24);

        cam.targetTexture = texture;
        testDisplay.texture = texture;     

        List<CountryBallBackground> countryList = new List<CountryBallBackground>();   

        List<CountryData> cl = new List<CountryData>();
        cl.AddRange(MainData.countryList);
        // america is removed from the random pool so that only the chosen character carries it.
        cl.Remove(america);

        
        yield return null;
        
        // The int overload excludes total, so waldoNum always names one of the spawned indices.
        int waldoNum = UnityEngine.Random.Range(0, total);

        for (int i = 0; i < total; i++)
        {
            Vector3 point = pointList[i];
            //点がみつかったら
            {
                CountryBallBackground c = GameObject.Instantiate(countrySource);
                c.transform.position = transform.TransformPoint(point);
                c.transform.localEulerAngles = new Vector3(0.0f, UnityEngine.Random.Range(-20f, 20f), 0.0f);
                c.transform.SetParent(transform);

                if(waldoNum == i){
                    CountryData country = america;
                    c.setCountry(country);                        
                    c.setObject(waldoHat);
                    c.gameObject.name = "usa";
                }else {
                    CountryData country = cl[UnityEngine.Random.Range(0,cl.Count)];
                    c.setCountry(country);                        
                    //飾りつけランダムに
                    if(UnityEngine.Random.value >= 0.72f){
                        if (country.nonBall)
                        {
                            c.setObject(MainData.decorationListForNotBall[UnityEngine.Random.Range(0, MainData.decorationListForNotBall.Count)]);
                        }
                        else {
                            c.setObject(MainData.decorationList[UnityEngine.Random.Range(0, MainData.decorationList.Count)]);
                        }
                    }
                    if (UnityEngine.Random.value >= 0.72f)
                    {
                        if (country.nonBall)
                        {
                            c.setObject(MainData.equipmentListForNotBall[UnityEngine.Random.Range(0, MainData.equipmentListForNotBall.Count)]);
                        }
                        else
                        {
                            c.setObject(MainData.equipmentList[UnityEngine.Random.Range(0, MainData.equipmentList.Count)]);
                        }
                    }
                }

                countryList.Add(c);
            }
        }
        
        yield return new WaitForSeconds(3.0f);
        //イメージ化

        Texture2D texture2D = new Texture2D(2048, 2048);

        // ReadPixels reads from the active render texture, so the texture is made active first and
        // cleared afterwards. Apply commits the read pixels to texture2D.
        RenderTexture.active = texture;
        texture2D.ReadPixels(new Rect(0, 0, 2048, 2048), 0, 0);
        texture2D.Apply();
        RenderTexture.active = null;

        // The relative path resolves against the process working directory.
        File.WriteAllBytes("./whereMerica.png", texture2D.EncodeToPNG() );

    }
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2.0f), transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2.0f), transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2.0f), transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2.0f), transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2.0f));
        foreach(var p in pointList)
        {
            Gizmos.DrawWireCube(transform.TransformPoint(p), Vector3.one);
        }
    }
}
