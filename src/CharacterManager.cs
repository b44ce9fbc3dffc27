/*
 * Builds the character picker. One CharacterSelection is created under characterHolder for each
 * CharacterData entry and given its list index as its id. All entries are then refreshed, so only
 * the stored current character's model is active. Data holds that current index, which
 * CharacterSelection reads and writes through Serializable<CharacterManager.Data>.instance.
 */
using System.Collections.Generic;
using UnityEngine;
using KR;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using Sirenix.OdinInspector;

[System.Serializable]
public class CharacterData
{
    public GameObject source;
    public Sprite uiRender;
}
public class CharacterManager : Singleton<CharacterManager>
{
    [System.Serializable]
    public class Data : Serializable<Data>
    {
        public int currentCharacter;
    }
    public RectTransform characterHolder;
    public CharacterSelection characterSelection;
    public List<CharacterData> characterDatas;
    List<CharacterSelection> characterSelections = new List<CharacterSelection>();
    void Start()
    {
        CreateCharacterSelection();
    }
    /// <summary>
    /// Tries the Unity rewarded video first and falls back to AdMob.
    /// </summary>
    public static void ShowAds()
    {
        ShowAvailableAd();
    }
    static void ShowUnityAds()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult sr) =>
        {
        };
        Advertisement.Show("rewardedVideo", options);
    }
    /// <summary>
    /// The final branch runs whenever neither rewarded ad is available, and no outcome is reported
    /// back to the caller.
    /// </summary>
    static void ShowAvailableAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowUnityAds();
        }
        else if (AdMob.rewardVideoAds != null && AdMob.rewardVideoAds.IsLoaded())
        {
            AdMob.rewardVideoAds.Show();
        }
        else
        {
            AdMob.interstitialAd.Show();
        }
    }
    public void RefreshCharacterSelections()
    {
        characterSelections.ForEach(cs => cs.UpdateCharacter());
    }
    void CreateCharacterSelection()
    {
        // Ids follow list order, so reordering characterDatas changes which entry a stored
        // currentCharacter points to.
        for (int i = 0; i < characterDatas.Count; i++)
        {
            var newCharacterSelection = Instantiate(characterSelection, characterHolder);
            newCharacterSelection.LoadCharacter(characterDatas[i],i);
            characterSelections.Add(newCharacterSelection);
        }
        RefreshCharacterSelections();
    }
}
