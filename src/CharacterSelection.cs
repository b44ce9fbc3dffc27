/*
 * One entry of the character picker, shown with the character's UI sprite. Selecting an unselected
 * entry requires an ad to start. The stored current id is then changed and every entry is
 * refreshed, which activates only the chosen character's model.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using KR;

public class CharacterSelection : MonoBehaviour
{
    public Image videoIcon;
    [SerializeField,ReadOnly]
    CharacterData characterData;
    [SerializeField,ReadOnly]
    int characterId;
    bool IsSelect
    {
        get { return Serializable<CharacterManager.Data>.instance.currentCharacter == characterId; }
    }
    public void LoadCharacter(CharacterData characterData,int characterId)
    {
        this.characterData = characterData;
        this.characterId = characterId;
        GetComponent<Image>().sprite = characterData.uiRender;
    }
    public void UpdateCharacter()
    {
        videoIcon.enabled = !IsSelect;
        // Each entry toggles its own scene model, so after all entries refresh, exactly one model
        // is active when currentCharacter matches one of the ids.
        characterData.source.SetActive(IsSelect);
    }
    public void TrySelect()
    {
        if (IsSelect) return;
        // Selection happens as soon as an ad starts showing, not after it finishes; if no ad is
        // ready, the false result leaves the choice unchanged.
        if(ShowAvailableAd())
        {
            Serializable<CharacterManager.Data>.instance.currentCharacter = characterId;
            CharacterManager.instance.RefreshCharacterSelections();
        }
    }
    void ShowUnityAds()
    {
        Debug.Log("Show unity");
        ShowOptions options = new ShowOptions();
        options.resultCallback = sr =>
        {
        };
        Advertisement.Show("rewardedVideo", options);
    }
    bool ShowAvailableAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowUnityAds();
            return true;
        }
        else if (AdMob.rewardVideoAds != null && AdMob.rewardVideoAds.IsLoaded())
        {
            AdMob.rewardVideoAds.Show();
            return true;
        }
        else if (AdMob.interstitialAd.IsLoaded())
        {
            AdMob.interstitialAd.Show();
            return true;
        }
        return false;
    }
}
