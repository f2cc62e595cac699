/*
 * Reads one typed line as a command word plus an optional rest and calls the matching component
 * that Scenes keeps in its static fields; say and tap instead drive the recogniser's callbacks or
 * Engine.Tap directly. Those fields are set only when their scene is built, so most commands need
 * HS1 loaded first. An unknown word, an empty line included, prints Help.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Typed commands, one a line, standing for the user's taps and buttons and for the Android
/// recogniser, which Unity's Android side reaches through SendMessage.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Relaxed escaping leaves non-ASCII text, such as a Chinese transcript, unescaped in the JSON
    /// sent to the recogniser.
    /// </summary>
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public const string Help = "commands: MeetLove | StartMic | startRecord | stopRecord | cancelRecord | CloseAiSayVoice 0|1 | YES | NO | OK | say TEXT | tap PART | quit";

    public static void Run(string line)
    {
        // A limit of two keeps spaces inside the rest: "say good morning" gives the word "say" and
        // the rest "good morning".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "MeetLove":
                Scenes.buttonScript.MeetLove();
                break;
            case "StartMic":
                Scenes.baiduVoice.StartMic();
                break;
            case "startRecord":
                Scenes.baiduYuyin.startRecord();
                break;
            case "stopRecord":
                Scenes.baiduYuyin.stopRecord();
                break;
            case "cancelRecord":
                Scenes.baiduYuyin.cancelRecord();
                break;
            case "CloseAiSayVoice":
                // The rest must be an integer, as in "CloseAiSayVoice 1"; int.Parse throws on
                // anything else and Run does not catch it.
                Scenes.closeVoice.CloseAiSayVoice(int.Parse(rest));
                break;
            case "YES":
                Scenes.myUpDate.YES();
                break;
            case "NO":
                Scenes.myUpDate.NO();
                break;
            case "OK":
                Scenes.myUpDate.OK();
                break;
            case "say":
                Say(rest);
                break;
            case "tap":
                TriggerName part;
                // A known part name taps at x equal to its enum number, where Scenes.Avatar puts
                // that part's collider; an unknown name taps (-100, -100), off the y = 0 row of
                // colliders.
                Engine.Tap(Enum.TryParse(rest, out part) ? new Vector3((int)part, 0, 0) : new Vector3(-100, -100, 0));
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    /// <summary>The record button, then the recogniser's volume, partial and final result for the text; no text comes back as its error.</summary>
    private static void Say(string text)
    {
        // Recording starts before the empty check, so an empty say still presses the record button
        // before its error arrives.
        Scenes.baiduYuyin.startRecord();
        GameObject recogniser = Scenes.baiduYuyin.gameObject;
        if (text == string.Empty)
        {
            recogniser.SendMessage("YuYinMag", JsonSerializer.Serialize(new { error = 7, desc = "no speech recognised" }, options));
            return;
        }
        recogniser.SendMessage("GetValume", JsonSerializer.Serialize(new Dictionary<string, int> { { "volume-percent", 50 } }, options));
        // The partial result is the first half, rounded up: "hello" has length 5, (5 + 1) / 2 = 3,
        // giving "hel".
        recogniser.SendMessage("YuYinMag", JsonSerializer.Serialize(new { error = 0, best_result = text.Substring(0, (text.Length + 1) / 2), result_type = "partial_result" }, options));
        recogniser.SendMessage("YuYinMag", JsonSerializer.Serialize(new { error = 0, best_result = text, result_type = "final_result" }, options));
        recogniser.SendMessage("finishRecord", JsonSerializer.Serialize(new { error = 0 }, options));
    }
}
