// Stand-in for Unity's SystemInfo: the device id is fixed by this machine and the app's data folder.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Application.persistentDataPath))).ToString(); }
        }
    }
}
