using System;

/// <summary>
/// The dialogue request that BaiDuAI.getAIText sends.
/// </summary>
[Serializable]
public class MyAIJsonClass
{
    public int scene_id;
    public string query;
    public string session_id;
}
