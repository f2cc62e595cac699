using System;

/// <summary>
/// The token reply that BaiDuAI.getAccessToken reads.
/// </summary>
[Serializable]
public class MyJsonClass
{
    public string access_token;
}
