/*
 * Starts the app and tracks what is on screen. Awake reads the ids and server address list from
 * PlayerPrefs, and Update waits for the version download to finish before fetching the start
 * configuration, whose comma list in lastss drives LoadModels. The static table maps id strings to
 * loaded NPC, customer and scene objects and is shared by every Delete and Change method, while
 * cacheNpc holds at most one hidden NPC for reuse. ChangeScene and ChangeNPC are coroutines that
 * remove the previous item, pause, and then restore or request the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
public class GameContrl : MonoBehaviour
{
    public static string allUiInfo;
    public GameObject[] needHideModels;
    public LoadModels loadModels;
    bool IsStart;
    public string address = string.Empty;
    /// <summary>
    /// Comma-separated server list from the address pref: index 0 is the config host and index 1
    /// the asset bundle host, so the pref needs at least two entries or later indexing throws.
    /// </summary>
    public static string[] address_s;
    float time;
    /// <summary>
    /// Current configuration slots as filled by LoadConfig or DefaultConfig; ChangeNPC writes the
    /// animation id into slot 5.
    /// </summary>
    public static string[] lastss;
    public static string myRobotid;
    public static string Robotid;
    /// <summary>
    /// Shared by all instances and keyed by id string; Hashtable.Add throws if an id is added
    /// twice.
    /// </summary>
    public static Hashtable table = new Hashtable();
    public static Hashtable uiName;
    TextAsset config;//初始配置
    public int[] lastVersion = new int[6];
    public VersionManager versionManager;
    //缓存出来的npc
    public GameObject cacheNpc;
    public static GameObject myScene;
    public AcquireRole acq;
    public string defaultSceneID;
    public string lastsceneID;
    private bool isLoadVersion=true;
    //第一次运行的默认配置
    private string defaultConfig = "a016,t003,audio03,c011,b013,a016anim00,1800";
    void Awake()
    {
        myRobotid = PlayerPrefs.GetString("myRobotId");
        Robotid = PlayerPrefs.GetString("robotID");
        address = PlayerPrefs.GetString("address");
        address_s = address.Split(",".ToCharArray());
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      
        //判断是否开始
        if (!IsStart)
        {
            // Runs on the first frame only: clearing the flag stops DownVersion from being
            // restarted every frame while the download is pending.
            if (isLoadVersion)
            {
               StartCoroutine(versionManager.DownVersion());
                isLoadVersion = false;
            }

            // Polled each frame; once the version data is in, the config request starts and
            // IsStart keeps this block from running again.
            if (versionManager.isLoad)
            {
                StartCoroutine(LoadConfig());
                IsStart = true;
                isLoadVersion = true;
            }

        }
    }
    public static string GetModelsInfo(string myUiName)
    {
        //传入模型名称，获取模型信息
        return uiName[myUiName].ToString();
    }
    //获取配置文件
    public IEnumerator LoadConfig()
    {
        // Offline, nothing is requested and lastss stays unset.
        if(Application.internetReachability ==NetworkReachability.NotReachable)
        {
            Debug.LogError("第一次启动时网络未连接,启动默认配置");
        }
        else
        {
			var www = new WWW(GameContrl.address_s[0] + "/Index/Member/appdef_rolescene?uid=" +myRobotid);

			UnityEngine.Debug.Log(www.url);
			UnityEngine.Debug.Log(GameContrl.address_s[1] );
            yield return www;
            string returnValue = www.text;
            // Carriage returns, line feeds and spaces are stripped before splitting, e.g. a reply
            // of a016, t003 followed by a line break becomes a016,t003 and then two slots.
            returnValue = returnValue.Replace("\r", System.String.Empty);
            returnValue = returnValue.Replace("\n", System.String.Empty);
            returnValue = returnValue.Replace(" ", System.String.Empty);
            Debug.Log(returnValue);
            if (returnValue != null && returnValue!=string.Empty)
            {
                string[] ss = returnValue.Split(",".ToCharArray());

                // A fresh array sized to the reply, so its length follows the server and not the
                // seven-entry default.
                GameContrl.lastss = new string[ss.Length];
                for (int i = 0; i < ss.Length; i++)
                {
                    GameContrl.lastss[i] = ss[i];
                }
                // LoadModels is started only when the reply had content.
                loadModels.Init("first");
            }
            
        }
       

        
    }


    /// <summary>
    /// Posts the file as the multipart field dataFile, named after the robot id; reply 1 removes
    /// the local CustomerData folder, reply 0 logs the error, and any other reply is ignored.
    /// </summary>
    private IEnumerator UpFileToJSP(string url, string filePath)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogError("数据上传服务器时网络未连接，上传失败" + DateTime.Now);
        }
        else
        {
            var form = new WWWForm();
            form.AddBinaryData("dataFile", FileContent(filePath), myRobotid + "data.txt");
            WWW upLoad = new WWW(url + "saveTData.jsp?uid=" + myRobotid, form);
            yield return upLoad;

            string returnValue = upLoad.text;
            returnValue = returnValue.Replace("\r", System.String.Empty);
            returnValue = returnValue.Replace("\n", System.String.Empty);
            returnValue = returnValue.Replace(" ", System.String.Empty);

            if (returnValue != null && returnValue!=string.Empty)
            {
                Debug.Log("=" + returnValue + "=");
                if (returnValue == "0")
                {
                    Debug.Log("上传失败 ：" + upLoad.error);
                }
                else if ((returnValue == "1"))
                {
                    Debug.Log("上传成功");


                    // Resolves to a CustomerData folder next to the data folder.
                    DirectoryInfo tempDir = new DirectoryInfo(UnityEngine.Application.dataPath + "/../CustomerData");

                    deleteDirs(tempDir);

                    tempDir = null;
                }
            }
            
        }
        

    }



    /// <summary>
    /// Works depth-first, subfolders, then files, then the folder itself, because
    /// DirectoryInfo.Delete without the recursive flag only removes an empty folder.
    /// </summary>
    private void deleteDirs(DirectoryInfo dirs)
    {
        if (dirs == null || !dirs.Exists)
            return;
        DirectoryInfo[] subDirs = dirs.GetDirectories();

        if (subDirs != null)
        {
            for (int i = 0; i < subDirs.Length; i++)
            {
                if (subDirs[i] != null)
                {
                    deleteDirs(subDirs[i]);
                }
            }
            subDirs = null;
        }

        FileInfo[] files = dirs.GetFiles();
        if (files != null)
        {
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                {
                    Debug.Log("删除文件:" + files[i].FullName + "__over");
                    files[i].Delete();
                    files[i] = null;
                }
            }
            files = null;
        }
        Debug.Log("删除文件夹:" + dirs.FullName + "__over");
        dirs.Delete();


    }

    private byte[] FileContent(string filePath)
    {
        // Opened before the try, so a missing or locked file throws to the caller instead of
        // returning null.
        FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        try
        {
            // Reads the whole file into one buffer sized to its length; a failure while reading is
            // logged and returns null.
            byte[] buffur = new byte[fs.Length];
            fs.Read(buffur, 0, (int)fs.Length);
            return buffur;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            return null;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }
    }
    public static bool ContainsKey(string key)
    {
        return table.ContainsKey(key);
    }
    public static void Add(string key, object value)
    {
        table.Add(key, value);
    }

    //删除切换的NPC   
    public void DeleteNPC(string lastID, bool isHide)
    {
        // Unknown ids are logged and ignored.
        if (!table.ContainsKey(lastID))
        {
            Debug.Log("删除不存在的NPC " + lastID);
            return;
        }
        //隐藏
        if (isHide)
        {
            Debug.Log("隐藏NPC" + lastID);
            //扔掉以前缓存的NPC          
            if (cacheNpc != null && cacheNpc.name != lastID)
            {              
                Debug.Log("删除旧的缓存" + cacheNpc);
                Destroy(cacheNpc);
            }
            cacheNpc = table[lastID] as GameObject;
            cacheNpc.SetActive(false);
            //删除表中此项记录的GAMEOBJECT
            table.Remove(lastID);
        }
        //删除
        else
        {
            Debug.Log("删除NPC" + lastID);
            Destroy(table[lastID] as GameObject);
            table.Remove(lastID);
        }
    }
    /// <summary>
    /// Handles each id in lastCustomerID: table entries are destroyed and unregistered, and an id
    /// missing from the table falls back to a scene lookup by GameObject name, which matches
    /// because loaded avatars are renamed to their id.
    /// </summary>
    public void DeletCustomer(string[] newCustomerID, string[] lastCustomerID)
    {
        //判断删除个数
        for (int i = 0; i < lastCustomerID.Length; i++)
        {
                //判断删除的GAMEOBJERECT是否存在
                Debug.Log("1删除顾客=" + lastCustomerID[i]);
                if (table.ContainsKey(lastCustomerID[i]))
                {
                    Debug.Log("删除顾客=" + table[lastCustomerID[i]]);
                    Destroy(table[lastCustomerID[i]] as GameObject);
                    table.Remove(lastCustomerID[i]);
                }
                else if (GameObject.Find(lastCustomerID[i]) !=null)
                {
                    Debug.LogError("table中不包含KEY值为=" + lastCustomerID[i]+"的value");
                    Destroy(GameObject.Find(lastCustomerID[i]));
                }              




        }


    }
    /// <summary>
    /// Destroys the myScene root, starts an asynchronous unload of the scene named lastID without
    /// waiting for it, and drops the id from the table; Hashtable.Remove on a missing id does
    /// nothing.
    /// </summary>
    public void DeleteScene(string lastID)
    {
        Debug.Log("删除的场景=="+lastID);
        //删除此场景MYsCENRE
        if (myScene != null)
        {
            Destroy(myScene);
        }
        else
        {
            Debug.Log("myScene不存在");
        }
        //卸载并删除场景资源    
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(lastID);
        //删除表中此项记录GAMEOBJECT
        table.Remove(lastID);
        Debug.Log("场景" + lastID + "已经删除或者卸载");

    }
    /// <summary>
    /// Records the new id at once, deletes the previous scene after one second and then waits 1.6
    /// seconds more, so a caller yielding on it resumes about 2.6 seconds after the call.
    /// </summary>
    public IEnumerator ChangeScene(string newsceneID, string lastSceneId)
    {
        lastsceneID = newsceneID;

        yield return  new WaitForSeconds(1);
        //删除以前存在的场景
        if (lastSceneId != null && lastSceneId!=string.Empty)
        {
            DeleteScene(lastSceneId);
        }
        yield return new WaitForSeconds(0.6f);
        yield return new WaitForSeconds(1);
    }
    
    /// <summary>
    /// With no new NPC the old one is hidden and cached; with a new one it is destroyed. After 0.6
    /// seconds, a cached NPC whose name equals newNPCID is shown and registered again, otherwise
    /// any cache is destroyed and the animation id goes into lastss slot 5 for the next load.
    /// </summary>
    public IEnumerator ChangeNPC(string newNPCID, string lastNPCId,bool haveNPC,string animName)
    {
        UnityEngine.Debug.Log("newNPCID="+newNPCID+"=lastNPCId="+ lastNPCId+ "=haveNPC="+haveNPC);
        //删除老的NPC
            if (lastNPCId != null&&lastNPCId!=string.Empty)
            {
                DeleteNPC(lastNPCId, !haveNPC);
            }
        yield return new WaitForSeconds(0.6f);
            //创建新的NPC
            if (haveNPC)
            {
                //此处处理新的NPC与缓存的NPC是否相同
                if (cacheNpc != null)
                {
                    if (newNPCID == cacheNpc.name)
                    {
                        //直接让缓存NPC显示
                        cacheNpc.SetActive(true);
                        // It is added back because DeleteNPC removed this id from the table when
                        // it was cached.
                        Add(newNPCID, cacheNpc);
                    }
                    else
                    {
                        //删除NPC资源
                        Destroy(cacheNpc);
                        //加载新的NPC
                        lastss[5] =animName;

                    }
                }
                else
                {


                    //加载新的NPC
                    lastss[5] = animName;
                }



            }
        
    }
    /// <summary>
    /// Overwrites the first seven lastss slots with the defaultConfig entries, e.g. slot 0 becomes
    /// a016 and slot 5 a016anim00, so lastss must already hold at least seven entries.
    /// </summary>
    private void DefaultConfig()
    {


        var arrayConfig = defaultConfig.Split(",".ToCharArray());
        for (int i = 0; i < arrayConfig.Length; i++)
        {
            if (lastss[i] != null)
            {
                if (lastss[i] != arrayConfig[i])
                {
                    lastss[i] = arrayConfig[i];
                }
            }
            else
            {
                lastss[i] = arrayConfig[i];
            }
        }

    }
}
