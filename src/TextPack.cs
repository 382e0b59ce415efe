using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// <para>TextPack can store dictionary of key -> list<string<./para>
/// <para>Use HasList(key) / GetList(key) / GetOne(key) to query</para>
/// <para>use LoadFromStreamingFolder for loading in streaming directory</para>
/// </summary>
public class TextPack
{

    private Dictionary<string, List<string>> dict = new Dictionary<string,List<string>>();
    protected static string regexCsvLine = @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)";
    protected static string regexBigHeader = @"^==(.*)==$";
    protected static string regexHeader = @"^<(.*)>$";
    protected static string regexComment = @"^\/\/";

    private TextPack()
    {
    }

    public static TextPack LoadFromStreamingFolder(string path)
    {
        return Load(Application.streamingAssetsPath+ "/" + path);
    }

	/// Load path relative to "root" of the project or URL, use Application.streamingAssetsPath + "/" + path instead to load in Streaming Folder
    public static TextPack Load(string path)
    {
        try
        {
            WWW www = new WWW(path);
            while (!www.isDone) ;
            return TextPack.Create(www.text);
        }
        catch
        {
            Debug.LogWarning("can't load TextPack " + path);
        }
        return new TextPack();
    }

    public static TextPack Create(string text)
    {
        var stream = new MemoryStream(Encoding.UTF8.GetBytes(text??string.Empty));
        var streamReader = new StreamReader(stream);
        return Create(streamReader);
    }

    public static TextPack Create(StreamReader streamReader)
    {
        var textPack = new TextPack();
        string bigHeader = string.Empty;
        string header = string.Empty;
        List<string> list= null;

        while (!streamReader.EndOfStream)
        {
            string line = streamReader.ReadLine();
            if (string.IsNullOrEmpty(line.Trim()))
                continue;
            if (Regex.IsMatch(line, regexComment))
                continue;

            
            var matchesBigHeader = Regex.Matches(line, regexBigHeader);
            if (matchesBigHeader.Count > 0)
            {
                bigHeader = matchesBigHeader[0].Groups[1].ToString();
                continue;
            }


            var matchesHeader = Regex.Matches(line, regexHeader);
            if (matchesHeader.Count > 0)
            {
                header = matchesHeader[0].Groups[1].ToString();

                list = new List<string>();
                textPack.dict.Add(bigHeader + header, list);
            }
            else
            {
                list.Add(line);
            }

        }

        return textPack;
    }



    public bool HasList(string key)
    {
        return this.dict.ContainsKey(key);
    }

    /// <summary>
    /// returns null if the key does not exist
    /// </summary>
    public List<string> GetList(string key)
    {
        if (this.dict.ContainsKey(key))
        {
            return this.dict[key];
        }
        return null;
    }

    /// <summary>
    /// return one random text under a key, null if the key does not exist or has no text
    /// </summary>
    public string GetOne(string key)
    {
        if (this.dict.ContainsKey(key) && this.dict[key].Count > 0)
        {
            var list =  this.dict[key];
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        return null;
    }
    
}
