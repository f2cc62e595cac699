/*
 * Declares a MonoBehaviour whose static FromMp3Data returns null for any input.
 */
using UnityEngine;

public class Mp3Data : MonoBehaviour
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        return null;
    }
}
