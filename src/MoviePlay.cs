using UnityEngine;
using System.Collections;
using System.IO;

public class MoviePlay : MonoBehaviour {
    private Color bgColor=Color.black;
    public string videoName=string.Empty;

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Runs on every enable, so toggling the object off and on sends the play request again.
    /// </summary>
    void OnEnable()
    {
        if (videoName != string.Empty)
        {
            Debuger.Log("MoviePlay: Start videoName:" + videoName);
            string fullPath = "file://" + Path.Combine(Application.streamingAssetsPath, videoName);
            SendMessageMgr.Instance.SendPlayVideo(fullPath);
        }
        else
        {
            Debug.Log("MoviePlay: videoName = null");
        }
    }
    void OnDisable()
    {
    }

    // Update is called once per frame
    void Update () {
    }
    IEnumerator StartVideo(string playVideoFile)
    {
        Debug.Log("StartVideo: playVideoFile:" + playVideoFile);
        WWW www = new WWW(playVideoFile);
        while(!www.isDone)
        {
            yield return null;
        }
    }

    IEnumerator DownloadAndPlayVideo(string videoFile)
    {
        string playVideoFile = videoFile;
        WWW www = new WWW("http://www.example.com/video.mp4");
        yield return www;
        if(www!=null && www.isDone&& www.error == null)
        {
            FileStream stream = new FileStream(playVideoFile, FileMode.Create);
            stream.Write(www.bytes, 0, www.bytes.Length);
            stream.Close();
        }
    }
}
