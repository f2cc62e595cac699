/*
 * Gives other scripts one entry point for fetching versioned asset bundles. Awake attaches a
 * LoadAssetBundle component to the same GameObject, and each Get method runs the matching loader
 * coroutine on this behaviour, so the callback fires later and only when the asset loads.
 */
using UnityEngine;
public class AcquireRole : MonoBehaviour {
    private LoadAssetBundle m_load;
    private void Awake()
    {
        // m_load is null until Awake runs, so a Get call made earlier throws; coroutines started
        // here stop if this GameObject is deactivated or destroyed.
        m_load = this.gameObject.AddComponent<LoadAssetBundle>();
    }
    public void GetAvatarGameObject(string AvatarID,System.Action<GameObject,string> action)
    {
        StartCoroutine(m_load.DownLoadAssetAndScene(AvatarID,action));       
    }
    public void GetMusic(string MusicPath,string MusicName,System.Action<AudioClip>action)
    {
        StartCoroutine(m_load.LoadMusic(MusicPath,MusicName,action));
    }
    public void GetSceneInformation(string pathID, System.Action<string> action)
    {
        StartCoroutine(m_load.DownloadScene(pathID, action));

    }
    public void GetTextInformation(string TextID, System.Action<TextAsset> Text)
    {
        StartCoroutine(m_load.LoadJson(TextID, Text));
    }
    public void GetAnimInformation(string anim, System.Action<RuntimeAnimatorController, string> action)
    {
        StartCoroutine(m_load.LoadAnim(anim, action));
    }
    public void GetTextureInformation(string TextureID, System.Action<Texture2D> texture2D)
    {
        StartCoroutine(m_load.LoadTexture(TextureID, texture2D));
    }
}
