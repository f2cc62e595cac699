/*
 * Sends one Unity Analytics custom event named gameOver at Start, carrying fixed values: 5
 * potions, 100 coins and weapon Weapon_102.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
    private int totalPotions = 5;
    private int totalCoins = 100;
    private string weaponID = "Weapon_102";

    void Start()
    {
        string customEventName = "gameOver";

        Dictionary<string, object> standardEventDictionary = new Dictionary<string, object>();
        standardEventDictionary.Add("potions", totalPotions);
        standardEventDictionary.Add("coins", totalCoins);
        standardEventDictionary.Add("activeWeapon", weaponID);

        // The values are copied from the fields at Start, so later changes to those fields do not
        // reach this event.
        Analytics.CustomEvent(customEventName, standardEventDictionary);
    }
}
