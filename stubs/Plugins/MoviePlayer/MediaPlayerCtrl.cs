// Stand-in for the mobile movie player plugin: MediaPlayerCtrl and MediaPlayerFullScreenCtrl. Plain stand-in
// with no decoder: a loaded movie has no frames, so once played it ends on the next frame and OnEnd is called.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, PLAYING, STOPPED, END }

    public Action OnEnd;

    public string FileName { get; private set; }
    public MEDIAPLAYER_STATE State { get; private set; }

    public void Load(string fileName)
    {
        FileName = fileName;
        State = MEDIAPLAYER_STATE.READY;
    }

    public void Play()
    {
        if (State != MEDIAPLAYER_STATE.NOT_READY) State = MEDIAPLAYER_STATE.PLAYING;
    }

    public void Stop()
    {
        if (State == MEDIAPLAYER_STATE.PLAYING) State = MEDIAPLAYER_STATE.STOPPED;
    }

    void Update()
    {
        if (State != MEDIAPLAYER_STATE.PLAYING) return;
        State = MEDIAPLAYER_STATE.END;
        OnEnd?.Invoke();
    }
}

public class MediaPlayerFullScreenCtrl : MonoBehaviour
{
    public GameObject m_objVideo;

    // The full-screen holder always owns a video object carrying the player.
    void Awake()
    {
        if (m_objVideo == null)
        {
            m_objVideo = new GameObject("Video");
            m_objVideo.transform.SetParent(transform);
        }
        if (m_objVideo.GetComponent<MediaPlayerCtrl>() == null) m_objVideo.AddComponent<MediaPlayerCtrl>();
    }
}
