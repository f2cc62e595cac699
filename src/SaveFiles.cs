/*
 * Wraps System.IO calls to test whether a file exists, write PNG-encoded textures or raw bytes
 * under a folder, and read a file back into a texture. Paths are built as folder + "/" + name, and
 * both save methods create the folder first.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// 机器人文件储存功能
/// </summary>
public class SaveFiles : MonoBehaviour {

    void Start() {

    }

    /// <summary>
    /// 查找文件是否存在
    /// </summary>
    public bool Exists(string filepath) {
        return File.Exists(filepath);
    }

    /// <summary>
    /// 保存贴图              
    /// </summary>
    public void SaveTexture(string TexturePath, Texture2D files, string TextureName) {

        // CreateDirectory also creates any missing parent folders.
        if (!Directory.Exists(TexturePath)) {
            Directory.CreateDirectory(TexturePath);
        }

        // EncodeToPNG needs a texture whose pixels are readable from script.
        byte[] bytes = files.EncodeToPNG();

        TexturePath = TexturePath + "/" + TextureName;
        Debug.Log(TexturePath);

        // WriteAllBytes overwrites any existing file of the same name.
        File.WriteAllBytes(TexturePath, bytes);
        Debug.Log("文件" + TextureName + "不存在，保存该文件");

    }

    /// <summary>
    /// 加载文件，需要指定路径
    /// </summary>
    public Texture LoadByIO(string filePath, string fileName) {
        // FileMode.Open throws FileNotFoundException if the file is missing.
        FileStream fileStream = new FileStream(filePath + "/" + fileName, FileMode.Open, FileAccess.Read);
        fileStream.Seek(0, SeekOrigin.Begin);
        //创建文件长度缓冲区
        byte[] bytes = new byte[fileStream.Length];
        //读取文件
        fileStream.Read(bytes, 0, (int)fileStream.Length);
        //释放文件读取流
        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;

        int width1 = 300;
        int height1 = 372;
        // When LoadImage succeeds, the image's own size replaces this starting size, e.g. a
        // 512x512 PNG yields a 512x512 texture.
        Texture2D texture = new Texture2D(width1, height1);

        texture.LoadImage(bytes);

        // LoadImage returns false for data it cannot decode, and the texture is returned either
        // way.
        return texture;
    }

    /// <summary>
    /// 保存任意文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="bytes"></param>
    /// <param name="fileName"></param>
    public void SaveAllFiles(string filePath, Byte[] bytes, string fileName) {

        if (!Directory.Exists(filePath)) {
            Directory.CreateDirectory(filePath);
        }

        filePath = filePath + "/" + fileName;

        File.WriteAllBytes(filePath, bytes);
        Debug.Log("文件" + fileName + "不存在，保存该文件");


    }
}
