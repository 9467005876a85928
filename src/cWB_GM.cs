using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;

public class cWB_GM : cBasicGameSetting
{
    /// <summary>
    /// The ordinal of each value indexes m_PlayerData.Kill in Kill_Some_One, so that array must
    /// have at least as many entries as this enum, and reordering the values shifts which counter
    /// each enemy updates.
    /// </summary>
    public enum EnemyType
    {
        man, green, red, guided, turrent, ar, super, moai, airship, push_beam, slinger, sub, safe, mete, mine, worm, liberty
    }

    #region AD
    private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    /// <summary>
    /// Set when an interstitial finishes loading and cleared when one opens, so it is true only
    /// while a loaded ad has not yet been shown.
    /// </summary>
    private bool m_bIsInterstisialsAdReady = false;
    GoogleMobileAdBanner banner1;
    GoogleMobileAdBanner banner2;

    public float AD_Time_Max;
    private float m_fAD_Timer;

    public float AD_Timer
    {
        get { return m_fAD_Timer; }
        set { m_fAD_Timer = value; }
    }

    public bool IsInterstisialsAdReady
    {
        get { return m_bIsInterstisialsAdReady; }
    }

    /// <summary>
    /// Registers the unit ids and the interstitial and purchase-request listeners with the ad
    /// controller. Nothing here loads an ad; Start calls LoadInterstitialAd right after this.
    /// </summary>
    private void AD_Init()
    {
        AndroidAdMobController.instance.Init(MY_BANNERS_AD_UNIT_ID);

        AndroidAdMobController.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_closed", After_AD);
        AndroidAdMobController.instance.addEventListener("on_ad_purchase_request", OnInAppRequest);

        EasyString.GetStringByName("ad_init").ShowString = "ad_init";
    }

    private void OnInterstisialsLoaded()
    {
        m_bIsInterstisialsAdReady = true;
    }

    private void OnInterstisialsOpen()
    {
        m_bIsInterstisialsAdReady = false;
    }

    /// <summary>
    /// Answers a purchase request raised by the ad controller with a message box and then records
    /// it as resolved successfully, whatever the product id is.
    /// </summary>
    void OnInAppRequest(CEvent e)
    {
        string productId = (string)e.data;
        AndroidNative.showMessage("In App Request", "In App Request for product Id: " + productId + " received");
        AndroidAdMobController.instance.RecordInAppResolution(GADInAppResolution.RESOLUTION_SUCCESS);
    }



    public void LoadInterstitialAd()
    {
        AndroidAdMobController.instance.LoadInterstitialAd();
    }

    public void ShowInterstitialAd()
    {
        AndroidAdMobController.instance.ShowInterstitialAd();
    }

    /// <summary>
    /// Runs when an interstitial closes, so the cover screen continues loading play only after the
    /// ad has been dismissed.
    /// </summary>
    void After_AD()
    {
        cCover.Instance.Continue_Load_Play();
    }

    /// <summary>
    /// Each call creates a new bottom-centred banner and overwrites the reference to any earlier
    /// one, so only the latest banner can be shown, hidden or destroyed through these methods.
    /// </summary>
    public void Open_Banner()
    {
        banner1 = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
    }

    public void Show_Banner()
    {
        // The IsOnScreen checks make Show_Banner and Hide_Banner no-ops when the banner is already
        // in the wanted state or has not been created.
        if (banner1 != null && !banner1.IsOnScreen)
        {
            banner1.Show();
        }
    }

    public void Hide_Banner()
    {
        if (banner1 != null && banner1.IsOnScreen)
        {
            banner1.Hide();
        }
    }

    /// <summary>
    /// Nulls each reference after destroying it, so repeated calls are harmless and Show_Banner and
    /// Hide_Banner do nothing until Open_Banner runs again.
    /// </summary>
    public void Destroy_Banner()
    {
        if (banner1 != null)
        {
            AndroidAdMobController.instance.DestroyBanner(banner1.id);
            banner1 = null;
        }

        if (banner2 != null)
        {
            AndroidAdMobController.instance.DestroyBanner(banner2.id);
            banner2 = null;
        }
    }
    #endregion

    #region Achievement
    /// <summary>
    /// Every achievement and new-record path below calls into this HUD without a null check, so
    /// SetHUD must run before any kill, score, combo or time is reported.
    /// </summary>
    cAchievement_HUD m_Achievement_HUD;

    public void SetHUD(cAchievement_HUD hud)
    {
        m_Achievement_HUD = hud;
    }

    /// <summary>
    /// Counts one kill of the given type into the round and lifetime totals. It then checks the
    /// kill-count tiers and the per-enemy achievements. Achievements are addressed by fixed index,
    /// so m_PlayerData.Achievements needs at least 31 entries.
    /// </summary>
    public void Kill_Some_One(EnemyType et)
    {
        // Once the round's kill count passes the stored best, every later kill in the round raises
        // the best along with it.
        m_RoundRecord.Kill++;
        if (m_RoundRecord.Kill > m_PlayerData.HighKill)
        {
            // The notice is shown once per round, and never when the stored best was 0, so a
            // player's first-ever round does not announce a new record.
            if (!m_RoundRecord.IsHighKill && m_PlayerData.HighKill > 0)
            {
                m_Achievement_HUD.NewHigh("Ach_HighKill");
            }
            m_RoundRecord.IsHighKill = true;
            m_PlayerData.HighKill = m_RoundRecord.Kill;
        }

        m_PlayerData.TotalKill++;
        // Achievement 0 sits outside the tier chain, so the first kill ever unlocks it no matter
        // which other achievement unlocks in the same call.
        if (!m_PlayerData.Achievements[0].Unlocked)
        {
            m_PlayerData.Achievements[0].Unlocked = true;
            m_PlayerData.Achievements[0].New = true;
            m_PlayerData.Achievements[0].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(0);
        }

        // The else-if chain unlocks at most one tier per kill. With TotalKill at 1000 and tier 1
        // still locked, tier 1 unlocks now and tier 2 on the next kill.
        if (!m_PlayerData.Achievements[1].Unlocked && m_PlayerData.TotalKill >= 100)
        {
            m_PlayerData.Achievements[1].Unlocked = true;
            m_PlayerData.Achievements[1].New = true;
            m_PlayerData.Achievements[1].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(1);
        }
        else if (!m_PlayerData.Achievements[2].Unlocked && m_PlayerData.TotalKill >= 1000)
        {
            m_PlayerData.Achievements[2].Unlocked = true;
            m_PlayerData.Achievements[2].New = true;
            m_PlayerData.Achievements[2].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(2);
        }
        else if (!m_PlayerData.Achievements[3].Unlocked && m_PlayerData.TotalKill >= 10000)
        {
            m_PlayerData.Achievements[3].Unlocked = true;
            m_PlayerData.Achievements[3].New = true;
            m_PlayerData.Achievements[3].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(3);
        }
        else if (!m_PlayerData.Achievements[4].Unlocked && m_PlayerData.TotalKill >= 500000)
        {
            m_PlayerData.Achievements[4].Unlocked = true;
            m_PlayerData.Achievements[4].New = true;
            m_PlayerData.Achievements[4].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(4);
        }

        // Per-type counter that later achievements read; for example the 9999 check below reads
        // the man counter.
        m_PlayerData.Kill[(int)et]++;
        // Only one of these four can unlock per call. The man-count check is reached only when the
        // current kill did not unlock one of the three special-enemy achievements.
        if (!m_PlayerData.Achievements[25].Unlocked && et == EnemyType.slinger)
        {
            m_PlayerData.Achievements[25].Unlocked = true;
            m_PlayerData.Achievements[25].New = true;
            m_PlayerData.Achievements[25].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(25);
        }
        else if (!m_PlayerData.Achievements[26].Unlocked && et == EnemyType.worm)
        {
            m_PlayerData.Achievements[26].Unlocked = true;
            m_PlayerData.Achievements[26].New = true;
            m_PlayerData.Achievements[26].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(26);
        }
        else if (!m_PlayerData.Achievements[27].Unlocked && et == EnemyType.liberty)
        {
            m_PlayerData.Achievements[27].Unlocked = true;
            m_PlayerData.Achievements[27].New = true;
            m_PlayerData.Achievements[27].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(27);
        }
        else if (!m_PlayerData.Achievements[28].Unlocked && m_PlayerData.Kill[(int)EnemyType.man] >= 9999)
        {
            m_PlayerData.Achievements[28].Unlocked = true;
            m_PlayerData.Achievements[28].New = true;
            m_PlayerData.Achievements[28].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(28);
        }

    }

    /// <summary>
    /// Adds one to the lifetime crash count. Because of the else-if, the second crash achievement
    /// at 100 crashes can only unlock once the first-crash achievement is already unlocked.
    /// </summary>
    public void Die()
    {
        m_PlayerData.TotalCrash++;
        if (!m_PlayerData.Achievements[5].Unlocked && m_PlayerData.TotalCrash >= 1)
        {
            m_PlayerData.Achievements[5].Unlocked = true;
            m_PlayerData.Achievements[5].New = true;
            m_PlayerData.Achievements[5].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(5);
        }
        else if (!m_PlayerData.Achievements[6].Unlocked && m_PlayerData.TotalCrash >= 100)
        {
            m_PlayerData.Achievements[6].Unlocked = true;
            m_PlayerData.Achievements[6].New = true;
            m_PlayerData.Achievements[6].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(6);
        }
    }

    /// <summary>
    /// Called from Add_Score after the lifetime total is raised. The tiers form an else-if chain,
    /// so a single large score that crosses several thresholds unlocks only the lowest locked one,
    /// and each later call unlocks one more.
    /// </summary>
    private void Score_Check()
    {
        if (!m_PlayerData.Achievements[7].Unlocked && m_PlayerData.TotalScore >= 5000)
        {
            m_PlayerData.Achievements[7].Unlocked = true;
            m_PlayerData.Achievements[7].New = true;
            m_PlayerData.Achievements[7].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(7);
        }
        else if (!m_PlayerData.Achievements[8].Unlocked && m_PlayerData.TotalScore >= 25000)
        {
            m_PlayerData.Achievements[8].Unlocked = true;
            m_PlayerData.Achievements[8].New = true;
            m_PlayerData.Achievements[8].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(8);
        }
        else if (!m_PlayerData.Achievements[9].Unlocked && m_PlayerData.TotalScore >= 100000)
        {
            m_PlayerData.Achievements[9].Unlocked = true;
            m_PlayerData.Achievements[9].New = true;
            m_PlayerData.Achievements[9].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(9);
        }
        else if (!m_PlayerData.Achievements[10].Unlocked && m_PlayerData.TotalScore >= 500000)
        {
            m_PlayerData.Achievements[10].Unlocked = true;
            m_PlayerData.Achievements[10].New = true;
            m_PlayerData.Achievements[10].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(10);
        }
        else if (!m_PlayerData.Achievements[11].Unlocked && m_PlayerData.TotalScore >= 2500000)
        {
            m_PlayerData.Achievements[11].Unlocked = true;
            m_PlayerData.Achievements[11].New = true;
            m_PlayerData.Achievements[11].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(11);
        }
        else if (!m_PlayerData.Achievements[12].Unlocked && m_PlayerData.TotalScore >= 10000000)
        {
            m_PlayerData.Achievements[12].Unlocked = true;
            m_PlayerData.Achievements[12].New = true;
            m_PlayerData.Achievements[12].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(12);
        }
        else if (!m_PlayerData.Achievements[13].Unlocked && m_PlayerData.TotalScore >= 50000000)
        {
            m_PlayerData.Achievements[13].Unlocked = true;
            m_PlayerData.Achievements[13].New = true;
            m_PlayerData.Achievements[13].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(13);
        }
        else if (!m_PlayerData.Achievements[14].Unlocked && m_PlayerData.TotalScore >= 250000000)
        {
            m_PlayerData.Achievements[14].Unlocked = true;
            m_PlayerData.Achievements[14].New = true;
            m_PlayerData.Achievements[14].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(14);
        }
        else if (!m_PlayerData.Achievements[15].Unlocked && m_PlayerData.TotalScore >= 1000000000)
        {
            m_PlayerData.Achievements[15].Unlocked = true;
            m_PlayerData.Achievements[15].New = true;
            m_PlayerData.Achievements[15].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(15);
        }
    }

    /// <summary>
    /// Checks the current round's Amp against rising thresholds from 99 to 599. Like the score
    /// tiers, at most one unlocks per call, lowest locked first.
    /// </summary>
    private void Combo_Check()
    {
        if (!m_PlayerData.Achievements[16].Unlocked && m_RoundRecord.Amp >= 99)
        {
            m_PlayerData.Achievements[16].Unlocked = true;
            m_PlayerData.Achievements[16].New = true;
            m_PlayerData.Achievements[16].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(16);
        }
        else if (!m_PlayerData.Achievements[17].Unlocked && m_RoundRecord.Amp >= 199)
        {
            m_PlayerData.Achievements[17].Unlocked = true;
            m_PlayerData.Achievements[17].New = true;
            m_PlayerData.Achievements[17].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(17);
        }
        else if (!m_PlayerData.Achievements[18].Unlocked && m_RoundRecord.Amp >= 299)
        {
            m_PlayerData.Achievements[18].Unlocked = true;
            m_PlayerData.Achievements[18].New = true;
            m_PlayerData.Achievements[18].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(18);
        }
        else if (!m_PlayerData.Achievements[19].Unlocked && m_RoundRecord.Amp >= 399)
        {
            m_PlayerData.Achievements[19].Unlocked = true;
            m_PlayerData.Achievements[19].New = true;
            m_PlayerData.Achievements[19].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(19);
        }
        else if (!m_PlayerData.Achievements[20].Unlocked && m_RoundRecord.Amp >= 499)
        {
            m_PlayerData.Achievements[20].Unlocked = true;
            m_PlayerData.Achievements[20].New = true;
            m_PlayerData.Achievements[20].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(20);
        }
        else if (!m_PlayerData.Achievements[21].Unlocked && m_RoundRecord.Amp >= 599)
        {
            m_PlayerData.Achievements[21].Unlocked = true;
            m_PlayerData.Achievements[21].New = true;
            m_PlayerData.Achievements[21].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(21);
        }
    }

    /// <summary>
    /// Checks round time against 249, 599 and 999, one tier per call. It is called from Add_Time,
    /// and Add_Time caps time at 999, so the last tier is reachable.
    /// </summary>
    private void Time_Check()
    {
        if (!m_PlayerData.Achievements[22].Unlocked && m_RoundRecord.Time >= 249f)
        {
            m_PlayerData.Achievements[22].Unlocked = true;
            m_PlayerData.Achievements[22].New = true;
            m_PlayerData.Achievements[22].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(22);
        }
        else if (!m_PlayerData.Achievements[23].Unlocked && m_RoundRecord.Time >= 599f)
        {
            m_PlayerData.Achievements[23].Unlocked = true;
            m_PlayerData.Achievements[23].New = true;
            m_PlayerData.Achievements[23].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(23);
        }
        else if (!m_PlayerData.Achievements[24].Unlocked && m_RoundRecord.Time >= 999f)
        {
            m_PlayerData.Achievements[24].Unlocked = true;
            m_PlayerData.Achievements[24].New = true;
            m_PlayerData.Achievements[24].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(24);
        }
    }

    /// <summary>
    /// The caller passes how many kills one event produced; 30 or more unlocks achievement 29 once.
    /// </summary>
    public void Nuke_Check(int kills)
    {
        if (!m_PlayerData.Achievements[29].Unlocked && kills >= 30)
        {
            m_PlayerData.Achievements[29].Unlocked = true;
            m_PlayerData.Achievements[29].New = true;
            m_PlayerData.Achievements[29].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(29);
        }
    }

    /// <summary>
    /// Unlocks achievement 30 on the first call and does nothing on later calls.
    /// </summary>
    public void Cowboy_Check()
    {
        if (!m_PlayerData.Achievements[30].Unlocked)
        {
            m_PlayerData.Achievements[30].Unlocked = true;
            m_PlayerData.Achievements[30].New = true;
            m_PlayerData.Achievements[30].Time = System.DateTime.Now;
            m_Achievement_HUD.Unlock(30);
        }
    }

    #endregion

    #region Buy and Consume Product
    /// <summary>
    /// Product id used for the purchase, the inventory check and consumption; owning it is recorded
    /// as bit 0 of Cash_Unlock.
    /// </summary>
    public const string COPY_MACHINE = "copy_machine";

    /// <summary>
    /// Sets up the listeners before loadStore, so the setup-finished event that starts the
    /// retrieve-products chain cannot be missed.
    /// </summary>
    private void Billing_Init()
    {
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
        AndroidInAppPurchaseManager.instance.loadStore();
    }

    /// <summary>
    /// Static handler that reads and writes through m_WB_GM_Instance, so Awake must have set the
    /// singleton before billing events arrive.
    /// </summary>
    static void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        // Removes itself before acting so that setup is handled only once. On success it registers
        // the next one-shot listener and then requests product details.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        }
    }

    /// <summary>
    /// Also removes itself after one use. The status string is written on both success and failure,
    /// but store data is applied only on success.
    /// </summary>
    static void OnRetriveProductsFinised(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
        if (result.isSuccess)
        {
            UpdateStoreData();
        }
        EasyString.GetStringByName("init bill").ShowString = "Init Bill : " + result.isSuccess;
    }

    /// <summary>
    /// Restores ownership of an earlier purchase that has not been consumed by setting bit 0 of
    /// Cash_Unlock. It never clears the bit, and it always marks the purchase check as done.
    /// </summary>
    private static void UpdateStoreData()
    {
        //check for unconsumed consumables
        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(COPY_MACHINE))
        {
            // The OR keeps any other unlock bits; for example a value of 6 becomes 7.
            m_WB_GM_Instance.m_BasicGameData.Cash_Unlock = m_WB_GM_Instance.m_BasicGameData.Cash_Unlock | 1ul;
        }
        m_WB_GM_Instance.m_bHave_Check_Buy = true;
    }

    static void OnProductPurchased(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
    }

    /// <summary>
    /// Sets the owned bit and then hands off saving. When the hangar exists, its Buy_Comlpleted
    /// handles the completion; otherwise settings are saved here so the unlock is stored anyway.
    /// </summary>
    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        m_WB_GM_Instance.m_BasicGameData.Cash_Unlock = WB_GM_Instance.Cash_Unlock | 1ul;
        if (cHangar.Instance != null)
        {
            cHangar.Instance.Buy_Comlpleted();
        }
        else
        {
            Instance.SaveGameSettings();
        }

        EasyString.GetStringByName("BUY").ShowString = "Buy : " + m_WB_GM_Instance.m_BasicGameData.Cash_Unlock;
    }

    /// <summary>
    /// Only starts the store purchase. The unlock takes effect later in OnProductPurchased, and
    /// only if the result reports success.
    /// </summary>
    public void Buy_Copy_Machine()
    {
        AndroidInAppPurchaseManager.instance.purchase(COPY_MACHINE);
    }

    /// <summary>
    /// On failure Cash_Unlock is left unchanged and a message shows the response and message. The
    /// status string is refreshed in either case.
    /// </summary>
    static void OnProductConsumed(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }
        else
        {
            AndroidMessage.Create("Product Cousume Failed", result.response + " " + result.message);
        }

        EasyString.GetStringByName("BUY").ShowString = "Buy : " + m_WB_GM_Instance.m_BasicGameData.Cash_Unlock;
    }

    /// <summary>
    /// Calls cHangar.Instance without a null check, unlike the purchase path, so consumption
    /// expects the hangar to be present.
    /// </summary>
    static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        // XOR flips bit 0 and leaves other bits alone: 7 becomes 6, but 6 would become 7.
        m_WB_GM_Instance.m_BasicGameData.Cash_Unlock = WB_GM_Instance.Cash_Unlock ^ 1ul;
        cHangar.Instance.Consume_Comlpleted();
        Instance.SaveGameSettings();
        EasyString.GetStringByName("cc").ShowString = "ConsumeProduct : done";
    }

    /// <summary>
    /// Asks for consumption only when the inventory shows the product as purchased; otherwise
    /// nothing happens.
    /// </summary>
    public void Consume_Machine()
    {
        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(COPY_MACHINE))
        {
            AndroidInAppPurchaseManager.instance.consume(COPY_MACHINE);
        }
    }

    #endregion

    #region Facebook and Post
    /// <summary>
    /// Registers every Facebook event handler before calling Init, so the init and auth events
    /// reach OnInit and OnAuth.
    /// </summary>
    void Init_Facebook()
    {
        SA_Singleton<SPFacebook>.instance.addEventListener("facebook_inited", OnInit);
        SA_Singleton<SPFacebook>.instance.addEventListener("authentication_succeeded", OnAuth);
        SA_Singleton<SPFacebook>.instance.addEventListener("user_data_loaded", OnUserDataLoaded);
        SA_Singleton<SPFacebook>.instance.addEventListener("user_data_failed_to_load", OnUserDataLoadFailed);
        SA_Singleton<SPFacebook>.instance.addEventListener("friends_data_loaded", OnFriendsDataLoaded);
        SA_Singleton<SPFacebook>.instance.addEventListener("friends_failed_to_load", OnFriendDataLoadFailed);
        SA_Singleton<SPFacebook>.instance.addEventListener("post_failed", OnPostFailed);
        SA_Singleton<SPFacebook>.instance.addEventListener("post_succeeded", OnPost);
        SA_Singleton<SPFacebook>.instance.addEventListener("game_focus_changed", OnFocusChanged);
        SA_Singleton<SPFacebook>.instance.Init();

        EasyString.GetStringByName("init").ShowString = "initializing Facebook";
    }

    /// <summary>
    /// A user who is already logged in at init takes the same path as a fresh authentication.
    /// </summary>
    private void OnInit()
    {
        if (SA_Singleton<SPFacebook>.instance.IsLoggedIn)
        {
            OnAuth();
        }
        else
        {
            EasyString.GetStringByName("OnInit").ShowString = "user Login -> fale";
        }
    }


    private void OnAuth()
    {
        EasyString.GetStringByName("OnInit").ShowString = "user Login -> true";
    }


    /// <summary>
    /// Requests the square profile image once user data has arrived; it would have nothing to load
    /// before this event.
    /// </summary>
    private void OnUserDataLoaded()
    {
        EasyString.GetStringByName("OnUserDataLoaded").ShowString = "User data loaded";
        SA_Singleton<SPFacebook>.instance.userInfo.LoadProfileImage(FacebookProfileImageSize.square);

    }

    private void OnUserDataLoadFailed()
    {
        EasyString.GetStringByName("OnUserDataLoadFailed").ShowString = "Opps, user data load failed, something was wrong";
    }



    /// <summary>
    /// Starts a square profile-image load for every friend in the list just loaded.
    /// </summary>
    private void OnFriendsDataLoaded()
    {
        EasyString.GetStringByName("OnFriendsDataLoaded").ShowString = "Friends data loaded";

        foreach (FacebookUserInfo friend in SA_Singleton<SPFacebook>.instance.friendsList)
        {
            friend.LoadProfileImage(FacebookProfileImageSize.square);
        }
    }


    private void OnFriendDataLoadFailed()
    {
        EasyString.GetStringByName("OnFriendDataLoadFailed").ShowString = "Opps, friends data load failed, something was wrong";
    }

    /// <summary>
    /// The static flag links this callback to PostScreehShot. Only a screenshot post notifies the
    /// play UI, and the flag is cleared so a later plain post does not notify it.
    /// </summary>
    private void OnPost()
    {
        if (IsPostingScreenshot)
        {
            IsPostingScreenshot = false;
            if (PlayerUI != null)
            {
                PlayerUI.FB_Screen_Shot_Done();
            }
        }
        EasyString.GetStringByName("OnPost").ShowString = "Posting complete";
    }

    private void OnPostFailed()
    {
        EasyString.GetStringByName("OnPost").ShowString = "Opps, post failed, something was wrong";
    }

    /// <summary>
    /// Freezes game time while Facebook has focus and restores the configured GameSpeed afterwards
    /// rather than 1, so any speed setting survives the pause.
    /// </summary>
    private void OnFocusChanged(CEvent e)
    {
        bool hasFocus = (bool)e.data;

        if (!hasFocus)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = GameSpeed;
        }
    }

    public void PostWithAuthCheck()
    {
        SA_Singleton<SPFacebook>.instance.PostWithAuthCheck(string.Empty, "https://play.google.com/store/apps/details?id=com.example.super_wild_boar", "Super Wild Boar", "Click icon to google play", "Hardcore Side-scrolling Shooter", "https://cdn.example/icon_w300.png", "", "", "");
    }

    /// <summary>
    /// Sets the flag before starting the capture so that OnPost can tell this post came from a
    /// screenshot.
    /// </summary>
    public void PostScreehShot()
    {
        IsPostingScreenshot = true;
        StartCoroutine(Screenshot());
    }

    /// <summary>
    /// Captures the whole screen into a temporary RGB texture, posts it and destroys it, so each
    /// capture frees its own texture.
    /// </summary>
    IEnumerator Screenshot()
    {
        // ReadPixels must run after the frame has finished rendering, or it would read an
        // incomplete frame.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Copies the full Screen.width by Screen.height area; Apply then uploads the pixels to the
        // texture before it is posted.
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        SA_Singleton<SPFacebook>.instance.PostImage("Super Wild Boar", tex);
        Destroy(tex);

    }
    #endregion

    #region Basic Element
    cBorder m_Border;
    cShakeCamera m_Shakecamera;
    GameObject m_Shift_Camera;
    Vector2 m_Border_Speed;

    public Transform Drifting_Num_Prefab;
    public bool Eight_Dir_Move;

    public GameObject Shift_Camera
    {
        get { return m_Shift_Camera; }
    }

    public cBorder Border
    {
        get { return m_Border; }
    }

    /// <summary>
    /// Returns zero while the border is stopped, for example during a boss fight, so callers that
    /// scroll with the border stand still.
    /// </summary>
    public Vector2 GetBorderSpeed()
    {
        if (m_Border.Stop)
        {
            return Vector2.zero;
        }

        return m_Border_Speed;
    }

    public void SetBorder(cBorder border)
    {
        m_Border = border;
    }

    public void SetBorderSpeed(Vector2 speed)
    {
        m_Border_Speed = speed;
    }

    public void SetShakeCamera(cShakeCamera sc)
    {
        m_Shakecamera = sc;
    }

    public void SetShiftCamera(GameObject shiftCamera)
    {
        m_Shift_Camera = shiftCamera;
    }

    public Rect GetBorderRect()
    {
        return m_Border.Border_Rect;
    }

    public Rect GetTrashRect()
    {
        return m_Border.Trash_Rect;
    }

    public Vector3 GetStartPos()
    {
        return m_Border.Start_Pos;
    }

    public Vector3 GetReadyPos()
    {
        return m_Border.Ready_Pos;
    }

    public Vector3 GetSpawnPos()
    {
        return m_Border.Spwan_Pos;
    }

    public Vector2 GetBorderPos()
    {
        return m_Border.transform.position;
    }

    /// <summary>
    /// The five presets and the free version below all do nothing when no shake camera is
    /// registered. Unity's implicit bool on the component also treats a destroyed one as absent.
    /// </summary>
    public void ShakeCamera_Micro()
    {
        if (!m_Shakecamera)
        {
            return;
        }

        m_Shakecamera.Set_Shake(0.1f, 5f);
    }

    public void ShakeCamera_Min()
    {
        if (!m_Shakecamera)
        {
            return;
        }

        m_Shakecamera.Set_Shake(0.2f, 10f);
    }

    public void ShakeCamera_S()
    {
        if (!m_Shakecamera)
        {
            return;
        }

        m_Shakecamera.Set_Shake(0.3f, 25f);
    }

    public void ShakeCamera_M()
    {
        if (!m_Shakecamera)
        {
            return;
        }

        m_Shakecamera.Set_Shake(0.5f, 50f);
    }

    public void ShakeCamera_L()
    {
        if (!m_Shakecamera)
        {
            return;
        }

        m_Shakecamera.Set_Shake(0.7f, 100f);
    }

    public void ShakeCamera(float time, float amt)
    {
        if (!m_Shakecamera)
        {
            return;
        }

        m_Shakecamera.Set_Shake(time, amt);
    }

    /// <summary>
    /// Plays the clip named ending on the border's animation component, so the border must have
    /// one.
    /// </summary>
    public void Play_Ending_Animation()
    {
        m_Border.animation.Play("ending");
    }


    public Vector2 Move_Dir
    {
        get { return m_Move_Dir; }
    }

    public Vector2 Weapon_Dir
    {
        get { return m_Weapon_Dir; }
    }

    public bool Fire
    {
        get { return m_bFire; }
    }

    public Vector3 Crosshair_Pos
    {
        get { return m_Crosshair_Pos; }
        set { m_Crosshair_Pos = value; }
    }

    public cPlayer Player
    {
        get { return m_Player; }
    }

    public cPlayUI PlayerUI
    {
        get { return m_PlayUI; }
    }

    public cTractor_Device Tractor_Device
    {
        get { return m_Tractor_Device; }
    }


    /// <summary>
    /// Zero means no movement until a move button or key sets a direction.
    /// </summary>
    Vector2 m_Move_Dir = Vector2.zero;
    /// <summary>
    /// Starts aiming right, so the weapon has a direction before any input arrives.
    /// </summary>
    Vector2 m_Weapon_Dir = new Vector2(1f, 0f);
    bool m_bFire;
    Vector3 m_Crosshair_Pos;

    cPlayer m_Player;
    cTractor_Device m_Tractor_Device;
    cHealth m_Health;
    cPlayUI m_PlayUI;

    public void SetPlayer(cPlayer p)
    {
        m_Player = p;
    }

    public void SetTractorDevice(cTractor_Device t)
    {
        m_Tractor_Device = t;
    }

    public void SetHealth(cHealth h)
    {
        m_Health = h;
    }

    public void SetPlayerUI(cPlayUI p)
    {
        m_PlayUI = p;
    }

    /// <summary>
    /// Releasing the button clears movement. Pressing sets the direction from the button centre to
    /// the touch in screen pixels, so its length grows with how far from the centre the touch
    /// lands.
    /// </summary>
    public void Press_Move_Button(GameObject go, bool state)
    {
        if (!state)
        {
            m_Move_Dir = Vector2.zero;
            return;
        }

        // Uses the button's world position as seen by the current UI camera, so the offset is
        // measured in the same screen space as the touch.
        Vector3 COMPos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
        m_Move_Dir = UICamera.currentTouch.pos - (Vector2)COMPos;

        if (Eight_Dir_Move)
        {
            Fit_8_Dir();
        }
    }

    public void Drag_Move_Button(GameObject go, Vector2 delta)
    {
        Vector3 COMPos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
        m_Move_Dir = UICamera.currentTouch.pos - (Vector2)COMPos;

        if (Eight_Dir_Move)
        {
            Fit_8_Dir();
        }
    }

    /// <summary>
    /// Keyboard directions are scaled by 60 so their length is on a similar scale to the pixel
    /// offsets produced by touch input.
    /// </summary>
    public void Press_WSAD(Vector2 dir)
    {
        m_Move_Dir = dir * 60f;
    }

    /// <summary>
    /// Snaps m_Move_Dir to the nearest multiple of 45 degrees from up and keeps its length. It
    /// relies on the angle and sign that DalnetraTool.V2_Angle returns.
    /// </summary>
    void Fit_8_Dir()
    {
        int sign;
        float angle = DalnetraTool.V2_Angle(Vector2.up, m_Move_Dir, out sign);
        // A zero sign is treated as positive so the rotation below is not flattened to zero.
        if (sign == 0) sign = 1;

        // Buckets are 22.5 degrees wide. An even bucket rounds down and an odd one rounds up, for
        // example 30 → bucket 1 → 45 and 50 → bucket 2 → 45.
        int mult = (int)(angle / 22.5f);
        if (mult % 2 == 0)
        {
            angle = 22.5f * mult;
        }
        else if (mult % 2 == 1)
        {
            angle = 22.5f * (mult + 1);
        }

        // Rotates the up vector by the snapped angle on the side given by sign, then rescales it,
        // so only the direction changes.
        m_Move_Dir = Quaternion.Euler(0f, 0f, angle * sign) * Vector2.up * m_Move_Dir.magnitude;
    }

    public void Press_Right_Button(GameObject go, bool state)
    {
        m_bFire = state;
    }

    public void Change_Health(int HP, int MaxHP)
    {
        m_Health.Change_Health(HP, MaxHP);
    }

    /// <summary>
    /// Adds the multiplied score and pops a floating number at pos taken from the misc pool. Values
    /// of 100000 or more are shown in thousands: 123456 → "123K" by integer division.
    /// </summary>
    public void Add_Score(int num, Vector3 pos)
    {
        uint score = Add_Score(num);
        cBMP_Text text = WB_GM_Instance.Spawn_Draft_Text(pos);
        if (score >= 100000)
        {
            text.Text = score / 1000 + "K";
        }
        else
        {
            text.Text = score.ToString();
        }
    }

    /// <summary>
    /// Returns the score actually added, which is num times (Amp + 1). For example num 50 with Amp
    /// 1.5 gives 125, truncated to a uint.
    /// </summary>
    private uint Add_Score(int num)
    {
        uint score = (uint)(num * (m_RoundRecord.Amp + 1f));
        m_RoundRecord.Score += score;
        m_PlayerData.TotalScore += score;
        // Runs after the lifetime total is raised so that the thresholds see the new value.
        Score_Check();

        // Follows the same once-per-round notice rule as the other records: no notice when the
        // stored high score was 0.
        if (m_RoundRecord.Score > m_PlayerData.HighScore)
        {
            if (!m_RoundRecord.IsHighScore && m_PlayerData.HighScore > 0)
            {
                m_Achievement_HUD.NewHigh("Ach_HighScore");
            }
            m_RoundRecord.IsHighScore = true;
            m_PlayerData.HighScore = m_RoundRecord.Score;
        }

        m_PlayUI.Score_Label.text = m_RoundRecord.Score.ToString();
        return score;
    }

    /// <summary>
    /// Raises the combo multiplier and tracks the round's peak. It checks combo achievements and
    /// the lifetime best, then shows the multiplier as Amp + 1, for example Amp 2 → "X3.0".
    /// </summary>
    public void Add_Amp(float num)
    {
        m_RoundRecord.Amp += num;
        if (m_RoundRecord.Amp > m_RoundRecord.HighAmp)
        {
            m_RoundRecord.HighAmp = m_RoundRecord.Amp;
        }

        Combo_Check();

        if (m_RoundRecord.Amp > m_PlayerData.HighAmp)
        {
            if (!m_RoundRecord.IsHighAmp && m_PlayerData.HighAmp > 0f)
            {
                m_Achievement_HUD.NewHigh("Ach_HighAmp");
            }
            m_RoundRecord.IsHighAmp = true;
            m_PlayerData.HighAmp = m_RoundRecord.Amp;
        }

        m_PlayUI.Amp_Label.text = "X" + (m_RoundRecord.Amp + 1f).ToString("0.0");
    }

    /// <summary>
    /// Resets only the current multiplier; the round peak HighAmp and the lifetime best keep their
    /// values.
    /// </summary>
    public void Clear_Amp()
    {
        m_RoundRecord.Amp = 0f;
        m_PlayUI.Amp_Label.text = "X" + (m_RoundRecord.Amp + 1f).ToString("0.0");
    }

    public cBMP_Text Spawn_Draft_Text(Vector3 pos)
    {
        return Mis_Pool.Spawn(Drifting_Num_Prefab, pos, Quaternion.identity).GetComponent<cBMP_Text>();
    }

    /// <summary>
    /// Advances round time unless the border is stopped or a boss is active. It also updates the
    /// remaining-time label, starts a boss when its threshold is reached, and raises the difficulty
    /// level at its thresholds.
    /// </summary>
    public void Add_Time(double time)
    {
        if (m_Border.Stop)
        {
            return;
        }

        if (m_bBoss_Flag)
        {
            return;
        }

        // The addition can pass 999 by one step, for example 998.9 + 0.5 = 999.4. The next call
        // then pins it to exactly 999, and no more flight time is counted after that.
        if (m_RoundRecord.Time < 999d)
        {
            m_RoundRecord.Time += time;
            m_PlayerData.TotalFlight += time;
        }
        else
        {
            m_RoundRecord.Time = 999d;
        }

        Time_Check();

        // When boss fights are enabled and the next boss threshold is reached, time snaps back to
        // that threshold. The flag then blocks further time and makes SpawnSector choose the boss
        // sector, and the music fades to the track at the boss index.
        if (WB_GM_Instance.Boss && m_iBoss_Index < m_PlaySetting.Time_Boss.Length && m_RoundRecord.Time >= m_PlaySetting.Time_Boss[m_iBoss_Index])
        {
            m_RoundRecord.Time = m_PlaySetting.Time_Boss[m_iBoss_Index];
            m_bBoss_Flag = true;
            cBGM.Instance.Fade_Out_To(m_iBoss_Index, 20f);
        }

        // m_PlayerData.HighTime is updated after any boss snap-back, so the stored best never
        // holds the overshoot.
        if (m_RoundRecord.Time > m_PlayerData.HighTime)
        {
            if (!m_RoundRecord.IsHighTime && m_PlayerData.HighTime > 0d)
            {
                m_Achievement_HUD.NewHigh("Ach_HighTime");
            }
            m_RoundRecord.IsHighTime = true;
            m_PlayerData.HighTime = m_RoundRecord.Time;
        }

        // Shows whole seconds while more than 100 remain and two decimals near the end, for
        // example 150.4 → "150" and 42.5 → "42.50".
        double remain = 999d - m_RoundRecord.Time;
        if (remain > 100d)
        {
            m_PlayUI.Time_Label.text = remain.ToString("0");
        }
        else
        {
            m_PlayUI.Time_Label.text = remain.ToString("0.00");
        }

        // Moves at most one difficulty level per call. The border speed changes only while it is
        // moving; a stopped border keeps speed zero from GetBorderSpeed either way.
        if (m_iDiff_Index + 1 < m_PlaySetting.Time_Diff.Length && m_RoundRecord.Time >= m_PlaySetting.Time_Diff[m_iDiff_Index + 1])
        {
            m_iDiff_Index++;
            if (!m_Border.Stop)
            {
                SetBorderSpeed(m_PlaySetting.Diff_Speed[m_iDiff_Index]);
            }
        }
    }

    /// <summary>
    /// Adds to the round total, the lifetime total and the spendable balance m_PlayerData.Ore. A
    /// negative amt becomes a large value when cast to uint in the first two totals.
    /// </summary>
    public void AddOre(int amt)
    {
        m_RoundRecord.Ore += (uint)amt;
        m_PlayerData.TotalOre += (uint)amt;

        if (m_RoundRecord.Ore > m_PlayerData.HighOre)
        {
            if (!m_RoundRecord.IsHighOre && m_PlayerData.HighOre > 0)
            {
                m_Achievement_HUD.NewHigh("Ach_HighOre");
            }
            m_RoundRecord.IsHighOre = true;
            m_PlayerData.HighOre = m_RoundRecord.Ore;
        }

        m_PlayerData.Ore += amt;
        m_PlayUI.Ore_Label.text = m_RoundRecord.Ore.ToString();
    }

    /// <summary>
    /// Reports whether the player is within range and within detect_Angle degrees of trans.up.
    /// res_Angle is set even when the answer is false, so callers can still aim with it.
    /// </summary>
    public bool Detect_Player(float detect_Dis_Squ, float detect_Angle, Transform trans, out float res_Angle)
    {
        // A missing player, or a range or angle that is zero or negative, means no detection, with
        // res_Angle 0.
        if (m_Player == null || detect_Dis_Squ <= 0f || detect_Angle <= 0f)
        {
            res_Angle = 0f;
            return false;
        }

        Vector3 toPlayer = m_Player.transform.position - trans.position;
        res_Angle = Vector3.Angle(toPlayer, trans.up);
        // Compares squared lengths, so detect_Dis_Squ must already be squared: a range of 10 units
        // is passed as 100.
        if (toPlayer.sqrMagnitude <= detect_Dis_Squ && res_Angle <= detect_Angle)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test as above, but the facing direction runs from start to end instead of using a
    /// transform's up axis.
    /// </summary>
    public bool Detect_Player(float detect_Dis_Squ, float detect_Angle, Transform start, Transform end, out float res_Angle)
    {
        if (m_Player == null || detect_Dis_Squ <= 0f || detect_Angle <= 0f)
        {
            res_Angle = 0f;
            return false;
        }

        Vector3 toPlayer = m_Player.transform.position - start.position;
        res_Angle = Vector3.Angle(toPlayer, end.position - start.position);
        if (toPlayer.sqrMagnitude <= detect_Dis_Squ && res_Angle <= detect_Angle)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the origin when no play UI is registered, so callers still receive a position.
    /// </summary>
    public Vector3 Get_UI_Ore_Pos()
    {
        if (m_PlayUI != null)
        {
            return m_PlayUI.Ore_Pos;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// The boss health bar takes the place of the score and combo labels on screen, and turning it
    /// off restores them.
    /// </summary>
    public void On_Off_Boss_Health(bool onOff)
    {
        if (onOff)
        {
            m_PlayUI.Score_Label.gameObject.SetActive(false);
            m_PlayUI.Amp_Label.gameObject.SetActive(false);
            m_PlayUI.Boss_Health.gameObject.SetActive(true);
        }
        else
        {
            m_PlayUI.Score_Label.gameObject.SetActive(true);
            m_PlayUI.Amp_Label.gameObject.SetActive(true);
            m_PlayUI.Boss_Health.gameObject.SetActive(false);
        }
    }

    public void Set_Boss_Health(float percent)
    {
        m_PlayUI.Boss_Health.value = percent;
    }

    public void Set_Boss_Name(string name)
    {
        m_PlayUI.Boss_Name.text = name;
    }
    #endregion

    #region Play Properties

    public float Window_Detect_Dis = 150f;
    /// <summary>
    /// Set in Awake from the saved file or from cTempPlayerData, and saved from OnDestroy when
    /// NeedSave is true.
    /// </summary>
    cPlayerData m_PlayerData;
    GamePlaySetting m_PlaySetting = new GamePlaySetting();
    List<cSector> m_Sector_List = new List<cSector>();
    /// <summary>
    /// One weight list per difficulty level, each parallel to m_Sector_List: entry j is the weight
    /// of sector j at that level.
    /// </summary>
    List<int>[] m_Sector_Weight = new List<int>[6];
    Dictionary<cSpawner.SpawnerEnum, cSpawner> m_Spawner_Dic = new Dictionary<cSpawner.SpawnerEnum, cSpawner>();
    SpawnPool m_Bullet_Pool;
    SpawnPool m_Man_Pool;
    SpawnPool m_Enemy_Pool;
    SpawnPool m_Ore_Pool;
    SpawnPool m_Effect_Pool;
    SpawnPool m_Mis_Pool;
    SpawnPool m_Sound_Pool;
    RoundRecord m_RoundRecord = new RoundRecord();
    bool m_bIsCoverOpen = true;

    public Sprite Window_Normal;
    public Sprite[] Window_Broken_Array;
    public Transform Man;
    public Color WindowColor0;
    public Color WindowColor1;
    public Color[] BeaconColorDark_Array;
    public Color[] BeaconColorBright_Array;
    public float BeaconSpeed;

    public float Jump_Chance
    {
        get { return m_fJump_Chance; }
    }

    public Transform[] Ore_Prefab;

    public cSector Boss_Sector;
    public cSector End_Sector;
    public cSector Special_Sector;
    public float OreSpawnPower;
    public Color Meteorite_Color0;
    public Color Meteorite_Color1;

    /// <summary>
    /// m_Last_Sector makes SpawnSector avoid choosing the same sector twice in a row.
    /// </summary>
    cSector m_Select_Sector;
    cSector m_Last_Sector;

    cEnding m_Ending;
    public cEnding Ending_Sector
    {
        get { return m_Ending; }
    }

    public void Set_Ending_Sector(cEnding end)
    {
        m_Ending = end;
    }

    /// <summary>
    /// Exposed only through Jump_Chance; nothing in this class changes it.
    /// </summary>
    float m_fJump_Chance = 0.07f;

    public static int Diff_Amt = 6;
    /// <summary>
    /// Indexes m_Sector_Weight and PlaySetting.Diff_Speed. It is set from Time_Diff on load and
    /// raised one step at a time in Add_Time.
    /// </summary>
    int m_iDiff_Index;

    public bool Boss = true;
    /// <summary>
    /// Indexes PlaySetting.Time_Boss and selects the spawner in Start_Boss, which increments it
    /// after each boss starts.
    /// </summary>
    int m_iBoss_Index;
    /// <summary>
    /// Set in Add_Time when a boss threshold is reached and cleared in End_Boss. While it is set,
    /// time does not advance and only the boss sector is spawned.
    /// </summary>
    bool m_bBoss_Flag;
    bool m_bEnding_Flag;

    /// <summary>
    /// Places the next sector at the spawn point, offset by its Centor_Dis, and activates it. Once
    /// the ending has started nothing new is spawned.
    /// </summary>
    public void SpawnSector()
    {
        if (m_bEnding_Flag)
        {
            return;
        }

        // Counts loop passes so that a selection that keeps matching the last sector stops with an
        // error log after 99999 tries.
        int whileCatcher = 0;
        while (true)
        {
            whileCatcher++;
            if (whileCatcher >= 99999)
            {
                Debug.LogError("SpawnSector error");
                break;
            }

            if (!m_bBoss_Flag)
            {
                // A ready special sector is chosen ahead of the weighted pick.
                if (Special_Sector != null && Special_Sector.Ready)
                {
                    m_Select_Sector = Special_Sector;
                }
                else
                {
                    // Weights come from the current difficulty level. Add_Sector keeps them in the
                    // same order as m_Sector_List, so each weight lines up with its sector.
                    int[] weight = m_Sector_Weight[m_iDiff_Index].ToArray();
                    m_Select_Sector = DalnetraTool.PickOneWithWeight<cSector>(m_Sector_List.ToArray(), weight);
                }


                // Only a sector different from the previous one ends the loop, so the same sector
                // never appears twice in a row.
                if (m_Select_Sector != m_Last_Sector)
                {
                    m_Last_Sector = m_Select_Sector;
                    break;
                }
            }
            else
            {
                // During a boss the boss sector is taken straight away and may repeat.
                m_Select_Sector = Boss_Sector;
                m_Last_Sector = m_Select_Sector;
                break;
            }
        }

        // A chosen sector that is not ready logs its name and pauses the editor, then is placed
        // anyway.
        if (!m_Select_Sector.Ready)
        {
            Debug.Log(m_Select_Sector.gameObject.name + " not ready.");
            Debug.Break();
        }

        Vector3 spawnPos = GetSpawnPos();
        spawnPos.x += m_Select_Sector.Centor_Dis;
        m_Select_Sector.transform.position = spawnPos;
        m_Select_Sector.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the end sector the same way SpawnSector places a normal one, without the selection
    /// loop.
    /// </summary>
    private void SpawnEnding()
    {

        m_Select_Sector = End_Sector;
        m_Last_Sector = m_Select_Sector;

        Vector3 spawnPos = GetSpawnPos();
        spawnPos.x += m_Select_Sector.Centor_Dis;
        m_Select_Sector.transform.position = spawnPos;
        m_Select_Sector.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each registered sector adds one weight to every difficulty list, so s.Difficulty_Weight
    /// needs at least 6 entries. Lists are created on first use.
    /// </summary>
    public void Add_Sector(cSector s)
    {
        m_Sector_List.Add(s);

        for (int i = 0; i < m_Sector_Weight.Length; i++)
        {
            if (m_Sector_Weight[i] == null)
            {
                m_Sector_Weight[i] = new List<int>();
            }

            m_Sector_Weight[i].Add(s.Difficulty_Weight[i]);
        }
    }

    /// <summary>
    /// Reused buffer holding chances for the three ore prefabs and the heart, in Ore_Prefab order.
    /// </summary>
    float[] m_Orechance = new float[4];
    /// <summary>
    /// For each prefab, a value above 1 (after random scaling) spawns that many items, rounded. A
    /// value of 1 or less spawns one item with that probability. The array is changed in place.
    /// </summary>
    private void SpawnOre(Vector3 pos, float[] chance)
    {
        for (int i = 0; i < chance.Length; i++)
        {
            // Each chance is scaled by a random factor between 0.7 and 1.3, so 2.5 can become
            // anything from 1.75 to 3.25.
            chance[i] = UnityEngine.Random.Range(chance[i] * 0.7f, chance[i] * 1.3f);

            if (chance[i] > 1f)
            {

                int big = Mathf.RoundToInt(chance[i]);
                for (int j = 0; j < big; j++)
                {
                    Transform spawn = Ore_Pool.Spawn(Ore_Prefab[i], pos, Quaternion.identity);
                    // Integer Range, so torque is a whole number from -300 to 299. The force comes
                    // from DalnetraTool.RandomExp with OreSpawnPower as its limit.
                    float torque = UnityEngine.Random.Range(-300, 300);
                    Vector2 force = DalnetraTool.RandomExp(0, OreSpawnPower);
                    spawn.rigidbody2D.AddTorque(torque);
                    spawn.rigidbody2D.AddForce(force);
                }
            }
            else if (DalnetraTool.Chance(chance[i]))
            {
                Transform spawn = Ore_Pool.Spawn(Ore_Prefab[i], pos, Quaternion.identity);
                float torque = UnityEngine.Random.Range(-300, 300);
                Vector2 force = DalnetraTool.RandomExp(0, OreSpawnPower);
                spawn.rigidbody2D.AddTorque(torque);
                spawn.rigidbody2D.AddForce(force);
            }
        }
    }

    /// <summary>
    /// Splits an ore value into expected counts for the three ore prefabs, with the split depending
    /// on the size band. It then adds the heart chance and spawns.
    /// </summary>
    public void SpawnOre(Vector3 pos, int ore, float heartChance)
    {
        // For example ore 50 gives 50·0.3/5 = 3, 50·0.5/10 = 2.5 and 50·0.2/50 = 0.2. A larger ore
        // value shifts the share toward the third prefab.
        if (ore <= 100)
        {
            m_Orechance[0] = ore * 0.3f / 5;
            m_Orechance[1] = ore * 0.5f / 10;
            m_Orechance[2] = ore * 0.2f / 50;
        }
        else if (ore <= 300)
        {
            m_Orechance[0] = ore * 0.1f / 5;
            m_Orechance[1] = ore * 0.4f / 10;
            m_Orechance[2] = ore * 0.5f / 50;
        }
        else
        {
            m_Orechance[0] = ore * 0.05f / 5;
            m_Orechance[1] = ore * 0.15f / 10;
            m_Orechance[2] = ore * 0.8f / 50;
        }
        m_Orechance[3] = heartChance;

        SpawnOre(pos, m_Orechance);
    }

    /// <summary>
    /// Spawns amt men from the man pool at pos, each with a random launch velocity. Each faces the
    /// way it is moving horizontally, and zero counts as right.
    /// </summary>
    public void SpawnMan(Vector3 pos, int amt, float speed)
    {
        for (int i = 0; i < amt; i++)
        {
            cMan man = Man_Pool.Spawn(Man, pos, Quaternion.identity).GetComponent<cMan>();
            man.rigidbody2D.velocity = DalnetraTool.RandomExp(0, speed);
            if (man.rigidbody2D.velocity.x >= 0)
            {
                man.Set_LR(Left_Right.right);
            }
            else
            {
                man.Set_LR(Left_Right.left);
            }
        }
    }

    /// <summary>
    /// Freezes the border at the origin and refreshes its rects before spawning the boss, so the
    /// boss and sector are placed inside the updated play area.
    /// </summary>
    public void Start_Boss()
    {
        m_Border.Stop = true;
        m_Border.transform.position = Vector3.zero;
        m_Border.Update_Border_Rect();
        m_Border.Update_Trash_Rect();
        // The current sector, which Add_Time's snap made the boss sector, is moved to the origin
        // together with the border.
        m_Select_Sector.transform.position = Vector3.zero;

        // Boss index 0, 1 and 2 map to the slinger, worm and liberty spawners. Any other index
        // spawns nothing but still increments.
        if (m_iBoss_Index == 0)
        {
            m_Spawner_Dic[cSpawner.SpawnerEnum.slinger].SpawnEnemyRandom();
        }
        else if (m_iBoss_Index == 1)
        {
            m_Spawner_Dic[cSpawner.SpawnerEnum.worm].SpawnEnemyRandom();
        }
        else if (m_iBoss_Index == 2)
        {
            m_Spawner_Dic[cSpawner.SpawnerEnum.liberty].SpawnEnemyRandom();
        }

        m_iBoss_Index++;
    }

    /// <summary>
    /// Restarts scrolling only if the border was not set to start stopped and the player is alive.
    /// The boss flag is always cleared, which lets time run again.
    /// </summary>
    public void End_Boss()
    {
        if (!m_Border.Stop_When_Start && m_Player.HP > 0)
        {
            m_Border.Stop = false;
        }

        m_bBoss_Flag = false;
    }

    /// <summary>
    /// The end sector is spawned before the flag is set, because SpawnSector refuses to spawn once
    /// the flag is up.
    /// </summary>
    public void Start_Ending()
    {
        SpawnEnding();

        m_bEnding_Flag = true;
    }

    public SpawnPool Bullet_Pool
    {
        get { return m_Bullet_Pool; }
        set { m_Bullet_Pool = value; }
    }

    public SpawnPool Enemy_Pool
    {
        get { return m_Enemy_Pool; }
        set { m_Enemy_Pool = value; }
    }

    public SpawnPool Man_Pool
    {
        get { return m_Man_Pool; }
        set { m_Man_Pool = value; }
    }

    public SpawnPool Ore_Pool
    {
        get { return m_Ore_Pool; }
        set { m_Ore_Pool = value; }
    }

    public SpawnPool Effect_Pool
    {
        get { return m_Effect_Pool; }
        set { m_Effect_Pool = value; }
    }

    public SpawnPool Mis_Pool
    {
        get { return m_Mis_Pool; }
        set { m_Mis_Pool = value; }
    }

    public SpawnPool Sound_Pool
    {
        get { return m_Sound_Pool; }
        set { m_Sound_Pool = value; }
    }

    public Dictionary<cSpawner.SpawnerEnum, cSpawner> Spawner_Dic
    {
        get { return m_Spawner_Dic; }
    }

    public RoundRecord RoundRecord
    {
        get 
        {
            return m_RoundRecord;
        }
    }

    public int Difficulty
    {
        get
        {
            return m_iDiff_Index;
        }
    }

    public bool Boss_Flag
    {
        get
        {
            return m_bBoss_Flag;
        }
    }

    public bool Ending_Flag
    {
        get
        {
            return m_bEnding_Flag;
        }
    }
    #endregion

    #region Other Public Items
    ParticleSystem m_Spakle_S;
    AudioSource m_MG_Hit_Sound;
    AudioSource m_Window_Break_Sound;
    AudioSource m_Door_Close_Sound;
    AudioSource m_Door_Open_Sound;


    public ParticleSystem Spakle_S
    {
        get { return m_Spakle_S; }
    }
    /// <summary>
    /// Finds child objects by exact name, so renaming the sparkle or sound children under this
    /// object breaks these lookups.
    /// </summary>
    private void Init_Public_Item()
    {
        m_Spakle_S = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "sparkle_S");
        m_Spakle_S.renderer.sortingLayerName = "hit";
        m_MG_Hit_Sound = DalnetraTool.GetChildComponent<AudioSource>(gameObject, "MG_Hit_Sound");
        m_Window_Break_Sound = DalnetraTool.GetChildComponent<AudioSource>(gameObject, "Window_Break_Sound");
        m_Door_Close_Sound = DalnetraTool.GetChildComponent<AudioSource>(gameObject, "Door_Close_Sound");
        m_Door_Open_Sound = DalnetraTool.GetChildComponent<AudioSource>(gameObject, "Door_Open_Sound");
    }

    /// <summary>
    /// PlayOneShot lets hits overlap instead of restarting the clip.
    /// </summary>
    public void Play_MG_Hit_Sound()
    {
        m_MG_Hit_Sound.PlayOneShot(m_MG_Hit_Sound.clip, m_MG_Hit_Sound.volume);
    }

    public void Play_Window_Break_Sound()
    {
        m_Window_Break_Sound.PlayOneShot(m_Window_Break_Sound.clip, m_Window_Break_Sound.volume);
    }

    /// <summary>
    /// Starts the door clip only when it is not already playing, so repeated calls do not restart
    /// it.
    /// </summary>
    public void Play_Door_Close()
    {
        if (!m_Door_Close_Sound.isPlaying)
        {
            m_Door_Close_Sound.Play();
        }
    }

    public void Play_Door_Open()
    {
        if (!m_Door_Open_Sound.isPlaying)
        {
            m_Door_Open_Sound.Play();
        }
    }
    #endregion

    #region Twitter
    /// <summary>
    /// Registers all Twitter handlers before Init, just like the Facebook setup.
    /// </summary>
    private void Init_Twitter()
    {
        SA_Singleton<AndroidTwitterManager>.instance.addEventListener("twitter_inited", OnInit_TT);
        SA_Singleton<AndroidTwitterManager>.instance.addEventListener("authentication_succeeded", OnAuth_TT);
        SA_Singleton<AndroidTwitterManager>.instance.addEventListener("post_succeeded", OnPost_TT);
        SA_Singleton<AndroidTwitterManager>.instance.addEventListener("post_failed", OnPostFailed_TT);
        SA_Singleton<AndroidTwitterManager>.instance.addEventListener("user_data_loaded", OnUserDataLoaded_TT);
        SA_Singleton<AndroidTwitterManager>.instance.addEventListener("user_data_failed_to_load", OnUserDataLoadFailed_TT);
        SA_Singleton<AndroidTwitterManager>.instance.Init();
    }

    /// <summary>
    /// An already-authenticated session takes the same path as a fresh authentication.
    /// </summary>
    private void OnInit_TT()
    {
        if (SA_Singleton<AndroidTwitterManager>.instance.IsAuthed)
        {
            OnAuth_TT();
        }
        else
        {
            EasyString.GetStringByName("OnInit_TT").ShowString = "TT user Login -> fale";
        }
    }


    private void OnAuth_TT()
    {
        EasyString.GetStringByName("OnInit_TT").ShowString = "TT user Login -> true";
    }

    private void OnPost_TT()
    {
        EasyString.GetStringByName("OnPost_TT").ShowString = "TT Posting complete";
    }

    private void OnPostFailed_TT()
    {
        EasyString.GetStringByName("OnPost_TT").ShowString = "Opps, post failed, something was wrong";
    }

    private void OnUserDataLoaded_TT()
    {
        SA_Singleton<AndroidTwitterManager>.instance.userInfo.LoadProfileImage();
        SA_Singleton<AndroidTwitterManager>.instance.userInfo.LoadBackgroundImage();
    }

    private void OnUserDataLoadFailed_TT()
    {
        Debug.Log("Opps, user data load failed, something was wrong");
    }

    /// <summary>
    /// Shares the inspector-assigned ImageToShare with fixed text through the Android share intent.
    /// </summary>
    public void PostImage_TT()
    {
        
        AndroidSocialGate.StartShareIntent("Super Wild Boar", "Super Wild Boar is awesome!!!\nAndroid : \n https://play.google.com/store/apps/details?id=com.example.super_wild_boar", ImageToShare, "twi");
    }

    public void PostMSG_TT()
    {
        AndroidSocialGate.StartShareIntent("Hello Share Intent", "This is my text to share", "twi");
    }

    public void PostNativeScreenshot_TT()
    {
        StartCoroutine(PostTWScreenshot());
    }

    /// <summary>
    /// Same end-of-frame full-screen capture as the Facebook screenshot, sent through the share
    /// intent and destroyed afterwards.
    /// </summary>
    IEnumerator PostTWScreenshot()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        AndroidSocialGate.StartShareIntent("Super Wild Boar", "Check me out~~", tex, "twi");
        Destroy(tex);
    }
    #endregion

    #region WB_GM
    public Texture2D ImageToShare;
    /// <summary>
    /// Static, so the screenshot post and OnPost share it.
    /// </summary>
    public static bool IsPostingScreenshot = false;

    /// <summary>
    /// Set by the first instance to run Awake; static billing handlers reach the game data through
    /// it.
    /// </summary>
    private static cWB_GM m_WB_GM_Instance = null;
    public static cWB_GM WB_GM_Instance
    {
        get { return m_WB_GM_Instance; }
    }
    #endregion

    #region
    public cPlayerData PlayerData
    {
        get
        {
            return m_PlayerData;
        }
    }

    public static bool Freeze = false;
    public static int Ability_Freeze = 2;
    public double Init_Time = 0d;
    public bool No_Hurt_Flag = false;
    cTempPlayerData m_TempPlayerData;
    public GamePlaySetting PlaySetting
    {
        get
        {
            return m_PlaySetting;
        }
    }

    public bool IsCoverOpen
    {
        set
        {
            m_bIsCoverOpen = value;
        }
        get
        {
            return m_bIsCoverOpen;
        }
    }

    /// <summary>
    /// Keeps the first instance across scene loads and destroys any later copy before base.Awake
    /// runs. It then sets up round time, difficulty and boss index and loads player data.
    /// </summary>
    protected override void Awake()
    {
        if (m_WB_GM_Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            m_WB_GM_Instance = this;
        }
        else if (m_WB_GM_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        base.Awake();

        // A non-zero Init_Time starts the round partway through, and the difficulty and boss
        // indexes below are derived from it.
        m_RoundRecord.Time = Init_Time;
        m_iDiff_Index = DalnetraTool.Get_Index_In_Array((float)m_RoundRecord.Time, m_PlaySetting.Time_Diff);

        // Skips every boss whose threshold the start time has already reached. The loop stops once
        // index + 1 reaches the array length, and Time_Boss must have at least one entry.
        while (m_RoundRecord.Time >= m_PlaySetting.Time_Boss[m_iBoss_Index])
        {
            m_iBoss_Index++;
            if (m_iBoss_Index + 1 >= m_PlaySetting.Time_Boss.Length)
            {
                break;
            }
        }

        m_TempPlayerData = GetComponent<cTempPlayerData>();
        // Without NeedLoad the template data from cTempPlayerData is used. With it, the saved file
        // is tried first and the template is the fallback when no file exists.
        if (!NeedLoad)
        {
            m_PlayerData = m_TempPlayerData.GetPlayerData();
        }
        else
        {
            if (!LoadPlayerData())
            {
                m_PlayerData = m_TempPlayerData.GetPlayerData();
            }
        }


        Init_Public_Item();
    }

    /// <summary>
    /// Billing, ads and social plugins are initialised after base.Start. An interstitial is
    /// requested right away, so one can be ready before the first one is shown.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Billing_Init();
        AD_Init();
        LoadInterstitialAd();
        Init_Facebook();
        Init_Twitter();
    }

    /// <summary>
    /// Saves on destruction only when NeedSave is set. A duplicate destroyed in Awake still reaches
    /// this, but SavePlayerData returns early when its m_PlayerData is null.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (NeedSave)
        {
            SavePlayerData();
        }
    }

    /// <summary>
    /// Writes m_PlayerData as XML to PlayerData.xml in the persistent data folder.
    /// </summary>
    public void SavePlayerData()
    {
        if (m_PlayerData == null)
        {
            return;
        }

        // File.Create empties the file first. FileMode.Open below does not truncate, so without
        // this a shorter document would leave old bytes after its end.
        using (FileStream fs = File.Create(Application.persistentDataPath + "/PlayerData.xml"))
        {
            fs.Close();
        }

        using (FileStream fs = File.Open(Application.persistentDataPath + "/PlayerData.xml", FileMode.Open))
        {
            XmlSerializer s = new XmlSerializer(typeof(cPlayerData));
            s.Serialize(fs, m_PlayerData);
            fs.Close();
        }
    }

    /// <summary>
    /// Returns false only when the file does not exist. A file that is present but unreadable
    /// throws from Deserialize instead of returning false.
    /// </summary>
    public bool LoadPlayerData()
    {
        if (File.Exists(Application.persistentDataPath + "/PlayerData.xml"))
        {
            using (FileStream fs = new FileStream(Application.persistentDataPath + "/PlayerData.xml", FileMode.Open))
            {
                XmlSerializer s = new XmlSerializer(typeof(cPlayerData));
                m_PlayerData = (cPlayerData)s.Deserialize(fs);
                fs.Close();
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// The manager outlives scene loads, so per-scene registrations and round state must be reset
    /// here before a new scene registers its sectors and spawners.
    /// </summary>
    public void CleanWhenLoad()
    {
        m_Sector_List.Clear();
        for (int i = 0; i < m_Sector_Weight.Length; i++)
        {
            if (m_Sector_Weight[i] == null)
            {
                m_Sector_Weight[i] = new List<int>();
            }
            else
            {
                m_Sector_Weight[i].Clear();
            }
        }
        m_Spawner_Dic.Clear();
        // A fresh record clears every per-round total and every once-per-round new-record flag.
        m_RoundRecord = new RoundRecord();
        Freeze = false;

        m_RoundRecord.Time = Init_Time;
        m_iDiff_Index = DalnetraTool.Get_Index_In_Array((float)m_RoundRecord.Time, m_PlaySetting.Time_Diff);

        // Resets the boss index and then repeats Awake's skip of the boss thresholds already
        // reached by Init_Time.
        m_iBoss_Index = 0;
        while (m_RoundRecord.Time >= m_PlaySetting.Time_Boss[m_iBoss_Index])
        {
            m_iBoss_Index++;
            if (m_iBoss_Index + 1 >= m_PlaySetting.Time_Boss.Length)
            {
                break;
            }
        }
        m_bBoss_Flag = false;
        m_bEnding_Flag = false;

        // Resets static counters on other classes that would otherwise carry over from the
        // previous scene.
        cDragable_Item.Total_Num = 0;
        cLava.Lava_Amt = 0;
    }

    /// <summary>
    /// Replaces the player's data with the template from cTempPlayerData. Nothing is written to
    /// disk until SavePlayerData runs.
    /// </summary>
    public void Clear_Player_Record()
    {
        m_PlayerData = new cPlayerData();
        m_PlayerData = m_TempPlayerData.GetPlayerData();
    }

    #endregion
}
