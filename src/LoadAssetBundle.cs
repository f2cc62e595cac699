using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class LoadAssetBundle : MonoBehaviour
{
    //GameObject
    public IEnumerator DownLoadAssetAndScene(string AvatarID,System.Action<GameObject,string> action)
    {
        int versionId = VersionManager.GetVersionManager().GetVersion(AvatarID);
        // For AvatarID a016 this fetches AssetBundles/a016.oy from address_s[1] and expects
        // a016.prefab inside.
        WWW www = WWW.LoadFromCacheOrDownload(GameContrl.address_s[1] + "AssetBundles/" + AvatarID + ".oy", versionId);
        yield return www;
        if(www.error==null||www.error==string.Empty)
        {           
            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.Log("DownLoadAssetAndScene build==null AvatarId  ========" + AvatarID);
            }
            else
            {
                GameObject myNPC = Instantiate(bundle.LoadAsset<GameObject>(AvatarID + @".prefab"));
                // Renamed to the bare id so callers can match it by name, as GameContrl does with
                // cacheNpc.name and GameObject.Find.
                myNPC.name = AvatarID;
                action.Invoke(myNPC, AvatarID);
                // The bundle stays loaded for one more second after the callback before it is
                // unloaded.
                yield return new WaitForSeconds(1);
                bundle.Unload(false);
            }
                       
        }
        else
        {
          
            Debug.Log("HS####" + www.url + "=");
            Debug.Log("HS####==" + www.error + "=");
        }
        // Dispose runs on every path, including failures.
        www.Dispose();
       
    }
    //AudioClip
    public IEnumerator LoadMusic(string savepath, string voiceName, System.Action<AudioClip> action)
    {
        // The version key and the path both join the two parts with an underscore, e.g. savepath p
        // and voiceName hi look up p_hi and fetch AssetVoice/p/p_hi.oy.
        int versionId = VersionManager.GetVersionManager().GetVersion(savepath+"_"+voiceName);
        WWW www = WWW.LoadFromCacheOrDownload(GameContrl.address_s[1] + "AssetVoice/" + savepath  + "/" + savepath+"_" + voiceName + ".oy", versionId);
        yield return www;     
        // A failed download is logged and skips the callback; LoadTexture skips it without logging.
        if (www.error==string.Empty||www.error==null)
        {         
            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.Log("LoadMusic build == null:   " + voiceName);
            }
            else
            {
                AudioClip music = bundle.LoadAsset<AudioClip>(savepath + "_" + voiceName);
                action.Invoke(music);
                
                //释放资源内存（包含解压后的）
            
                bundle.Unload(false);       
            }      
        }
        else
        {
            Debug.Log("HS####" + www.url + "=");
            Debug.Log("HS####==" + www.error + "=");
        }
        www.Dispose();
    }
    //SceneInformation
    public IEnumerator DownloadScene(string SceneId, System.Action<string> action)
    {
        int versionId = VersionManager.GetVersionManager().GetVersion(SceneId);
        WWW www = WWW.LoadFromCacheOrDownload(GameContrl.address_s[1] + "AssetBundles/"+SceneId+".oy", versionId);
        yield return www;
        if (www.error==null||www.error==string.Empty)
        {
            
            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.Log("DownloadScene build == null:   " + SceneId);
            }
            else
            {
                // Loading the bundle makes its scene loadable by name. The scene is added next to
                // the open scenes, the callback waits until loading completes, and the bundle is
                // unloaded only afterwards.
                AsyncOperation operation= SceneManager.LoadSceneAsync(SceneId, LoadSceneMode.Additive);
                yield return operation;
                action.Invoke(SceneId);
                bundle.Unload(false);
            }          
        }
        else
        {
            Debug.Log("HS####" + www.url + "=");
            Debug.Log("HS####==" + www.error + "=");
        }
        www.Dispose();
    }
    //TextInformation
    public IEnumerator LoadJson(string TextID,System.Action<TextAsset> Text)
    {
        int versionId = VersionManager.GetVersionManager().GetVersion( TextID);
		WWW www = WWW.LoadFromCacheOrDownload(GameContrl.address_s[1]+ "AssetText/" + TextID + ".oy",versionId);
        yield return www;
        if ( www.error==null||www.error==string.Empty)
        {
            
            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.Log("LoadJson build == null:   " + TextID);
            }
            else
            {
                // The text asset inside must carry the same name as TextID.
                TextAsset text = bundle.LoadAsset<TextAsset>(TextID);                
                Text.Invoke(text);
                bundle.Unload(false);
            }       
        }
        else
        {
            Debug.Log("HS####" + www.url + "=");
            Debug.Log("HS####==" + www.error + "=");
        }
        www.Dispose();
    }
    //pictureInformation
    public IEnumerator LoadTexture(string pictureID, System.Action<Texture2D> texture2D)
    {

        int versionId = VersionManager.GetVersionManager().GetVersion(pictureID);
        WWW www = WWW.LoadFromCacheOrDownload(GameContrl.address_s[1] + "AssetPicture/" + pictureID + ".oy", versionId);
        yield return www;
        if (www.error==string.Empty||www.error==null)
        {
            
            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.Log("LoadTexture build == null:   " + pictureID);
            }
            else
            {
                Texture2D texture = bundle.LoadAsset<Texture2D>(pictureID);
                texture2D.Invoke(texture);
                bundle.Unload(false);
            }        
        }
        www.Dispose();
    }
    //AnimInformation
    public IEnumerator LoadAnim(string AnimId, System.Action<RuntimeAnimatorController,string> action)
    {
        int versionId = VersionManager.GetVersionManager().GetVersion(AnimId);

        WWW www = WWW.LoadFromCacheOrDownload(GameContrl.address_s[1] + "AssetAnimators/" + AnimId + ".oy",versionId);
        yield return www;
        if (www.error==null||www.error==string.Empty)
        {
           
            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.Log("LoadAnim build == null:   ="+ AnimId +"=");
            }
            else
            {
                // The controller inside must be named after the bundle's id.
                RuntimeAnimatorController anim = bundle.LoadAsset<RuntimeAnimatorController>(AnimId);
                action.Invoke(anim, AnimId);
                bundle.Unload(false);
            }      
        }
        else
        {
            Debug.Log("HS####" + www.url + "=");
            Debug.Log("HS####==" + www.error + "=");
        }
        www.Dispose();

    }
}
