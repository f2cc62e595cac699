// Stand-in for Unity's AssetBundle, made of a downloaded file: a TextAsset is its text, a
// Texture2D its PNG, a GameObject is built by Engine.assetBuilder, and any other asset is a plain
// placeholder named after it.
using System;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly byte[] bytes;

        internal AssetBundle(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            Object asset;
            if (typeof(T) == typeof(GameObject))
            {
                asset = Engine.BuildAsset(name);
            }
            else if (typeof(T) == typeof(TextAsset))
            {
                asset = new TextAsset { text = Encoding.UTF8.GetString(bytes) };
            }
            else if (typeof(T) == typeof(Texture2D))
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                asset = texture;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
            }
            asset.name = name;
            return (T)asset;
        }

        /// <summary>Nothing to free: the loaded assets stay usable, as with Unload(false).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
