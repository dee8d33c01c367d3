using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Networking;
using System.Text;

[Serializable]
public class VerifyLoadResponse
{    
    public bool success;
    public int detail;

    public VerifyLoadResponse(bool success, int detail)
    {
        this.success = success;
        this.detail = detail;
    }
}

public class IAPManager : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Array position is the package id passed to DataPackage.GetAt and PushReward, so entries must
    /// keep this order.
    /// </summary>
    public static string[] productIds = {
        /*0*/    "diamond_1",
        /*1*/    "diamond_2",
        /*2*/    "diamond_3",
        /*3*/    "diamond_4",
        /*4*/    "diamond_5",
        /*5*/    "diamond_6",
        /*6*/    "package_1",
        /*7*/    "package_2",
        /*8*/    "package_3",
        /*9*/    "package_4",
        /*10*/    "package_5",
        /*11*/    "package_6"
    };


    private static IAPManager instance;
    public static IAPManager Instance
    {
        get {return instance;}        
    }

    private static IStoreController storeController;          // The Unity Purchasing system.
    private static IExtensionProvider extensionProvider;      // The store-specific Purchasing subsystems.

    public int buyIndex;


    //////

    //쿠폰
    public void PushRewardMailForBox(int boxId, int challengeLevel) // obtain mask manager Open(target-box) 코드 재사용
    {
        DataObtainBox target = DataObtainBox.AddByFree(boxId, challengeLevel);
        ObtainMaskManager.Instance.Open(target, true);
        NetworkingManager.Instance.StartSaveMailReward(-1, target);
    }

    //Coupon
    public void PushRewardMailForPackage(int packageId)
    {
        DataPackage target = DataPackage.GetAt(packageId);
        DataObtainBox _box = null;
        if (target.boxId != -1)
        {
            _box = DataObtainBox.AddByFree(target.boxId, DataChallenge.BestLevel);
            ObtainMaskManager.Instance.Open(_box, true);
        }

        NetworkingManager.Instance.StartSaveMailReward(packageId, _box);
    }

    public void PushReward(int packageId)
    {
        //Package Reward
        DataPackage target = DataPackage.GetAt(packageId);
        
        DataObtainBox _box = null;
        if (target.boxId != -1)
        {
            // Purchased boxes pass challenge level -1, while coupon packages use the best
            // challenge level.
            _box = DataObtainBox.AddByFree(target.boxId,-1);
            ObtainMaskManager.Instance.Open(_box, true);
        }

        NetworkingManager.Instance.StartSaveBuyInApp(packageId, _box);
    }

    /// <summary>
    /// An unmatched id falls back to package 0. On duplicates the last match wins.
    /// </summary>
    private void PushReward(string productIdStr)
    {
        //Package Reward
        int packageId = 0;
        for (int i = 0; i < productIds.Length; i++)
        {
            if (productIdStr == productIds[i])
                packageId = i;
        }
        
        PushReward(packageId);
    }

    /// <summary>
    /// Same fallback: an unknown product id maps to index 0.
    /// </summary>
    private int GetProductIndex(string productIdStr)
    {

        int packageId = 0;
        for (int i = 0; i < productIds.Length; i++)
        {
            if (productIdStr == productIds[i])
                packageId = i;
        }

        return packageId;
    }


    ///////////////////////////

    public static string GetLocalPriceString(int productIndex)
    {        
        // Throws if purchasing has not been initialised, because storeController is null.
        var product = storeController.products.WithID(productIds[productIndex]);
        return product.metadata.localizedPriceString;
    }

    private void Success(string productId)
    {
        for (int i = 0; i < productIds.Length; i++)
        {
            if (String.Compare(productId, productIds[i]) == 0)
            {
                PushReward(i);
            }
        }

    }

    private void Fail()
    {
    }

    private void Awake()
    {
        // The first instance survives scene loads; duplicates destroy themselves.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start() {
        // Begin to configure our connection to Purchasing
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        

        for (int i = 0; i < productIds.Length; i++)
        {
            // Each product uses the same id on both stores and is consumable, so it can be bought
            // again.
            builder.AddProduct(productIds[i], ProductType.Consumable, new IDs()
                    {
                        { productIds[i], AppleAppStore.Name },
                        { productIds[i], GooglePlay.Name },
                    });
        }
      

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Opens the loading panel, fetches a developer payload from the server, then starts the store
    /// purchase when the response arrives. buyIndex keeps the product in the meantime.
    /// </summary>
    public void BuyProduct_Ralvaren(int produceIndex)
    {
        GameManager.Instance.purchaseLoadingPanelObj.SetActive(true);
        
        buyIndex = produceIndex;

        GetGooglePayLoad(GameManager.Instance.MemberNoInRalvarenApi, buyIndex, DataPackage.GetAt(produceIndex).price);
    }

    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("현재 플랫폼은 지원하지 않습니다.");
        }
    }

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        // Overall Purchasing system, configured with products for this application.
        storeController = sc;
        // Store specific subsystem, for accessing device-specific store features.
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        // Purchasing set-up has not succeeded. Check inspector for Error.message.
        Debug.Log("초기화 실패 #" + reason);
    }
    
    private void GetGooglePayLoad(string userId, int itemId, int price)
    {
        MadRalvarenRest instance = MadRalvarenRest.Instance;
        // Subscribes for a single response and unsubscribes in the result handler. A missing
        // response leaves the handler attached.
        instance.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(GetGooglePayLoadResult);
        instance.post(4, @"getGooglePayLoad", JsonUtility.ToJson(new GetGooglePayLoadPost(userId, itemId, price)));
    }

    private void GetGooglePayLoadResult(int id, string resJson)
    {
        MadRalvarenRest instance = MadRalvarenRest.Instance;
        instance.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(GetGooglePayLoadResult);

        if (resJson != null && resJson.Length > 0)
        {
            GetGooglePayLoadResponse getGooglePayLoadResponse = JsonUtility.FromJson<GetGooglePayLoadResponse>(resJson);

            // Uses buyIndex as it stands when the response arrives; a second purchase started in
            // between would change it.
            BuyProductID(productIds[buyIndex], getGooglePayLoadResponse.developerPayLoad);
        }
        else
        {
            Debug.Log("Fail..");
        }
    }

    public void BuyProductID(string productId, string payload)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = storeController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    MadRalvarenRest instance = MadRalvarenRest.Instance;
                    storeController.InitiatePurchase(product, payload);
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                }
                // Otherwise ...
                else
                {
                    Debug.Log("구매 실패 #1");
                    GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
                    
                }
            }
            // Otherwise ...
            else
            {
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(200));
                GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
                Debug.Log("구매 실패 #2");
            }
        }
        catch(Exception e)
        {
            GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
            GameManager.Instance.Alert("Fail!");
            Debug.Log(String.Format("구매 실패 #{0}", e));
        }
    }

    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = storeController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    MadRalvarenRest instance = MadRalvarenRest.Instance;
                    storeController.InitiatePurchase(product);
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                }
                // Otherwise ...
                else
                {
                    Debug.Log("구매 실패 #1");
                    GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);

                }
            }
            // Otherwise ...
            else
            {
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(200));
                GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
                Debug.Log("구매 실패 #2");
            }
        }
        catch (Exception e)
        {
            GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
            GameManager.Instance.Alert("Fail!");
            Debug.Log(String.Format("구매 실패 #{0}", e));
        }
    }


    /// <summary>
    /// Returns Complete at once, so the store finalises the transaction before server verification
    /// answers. Rewards are granted only in the verification callback.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        VerifyGooglePayLoad(args.purchasedProduct.receipt);
        return PurchaseProcessingResult.Complete;
    }

    private void VerifyGooglePayLoad(string receipt)
    {
        MadRalvarenRest instance = MadRalvarenRest.Instance;
        instance.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(VerifyGooglePayLoadResult);

        Dictionary<string, object> receiptDic = MiniJson.Deserialize(receipt) as Dictionary<string, object>;
        // Receipt JSON nests its payload as a string, and that payload nests the purchase as
        // another string, so it is parsed three times.
        Dictionary<string, object> payloadDic = MiniJson.Deserialize(receiptDic["Payload"] as string) as Dictionary<string, object>;
        Dictionary<string, object> jsonDic = MiniJson.Deserialize(payloadDic["json"] as string) as Dictionary<string, object>;
        
        Dictionary<string, object> postDic = new Dictionary<string, object>();
        postDic.Add("purchaseData", jsonDic);

        string purchaseData = MiniJson.Serialize(postDic);

        instance.post(5, @"verifyGooglePayLoad", purchaseData);
    }

    private void VerifyGooglePayLoadResult(int id, string resJson)
    {
        MadRalvarenRest instance = MadRalvarenRest.Instance;
        instance.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(VerifyGooglePayLoadResult);

        if (resJson != null && resJson.Length > 0)
        {
            VerifyGooglePayLoadResponse verifyGooglePayLoadResponse = JsonUtility.FromJson<VerifyGooglePayLoadResponse>(resJson);
            if (verifyGooglePayLoadResponse.success)
            {
                Dictionary<string, object> jsonDic = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
                Dictionary<string, object> resultDic = jsonDic["result"] as Dictionary<string, object>;                

                // Product index comes from the server's verified result, not from buyIndex.
                int productIndex = GetProductIndex(resultDic["product_id"].ToString());
                this.StartCoroutine(WaitForLoading(productIndex));
            }
            else
            {
                Debug.Log("Verify Fail..");
            }
        }
        else
        {
            Debug.Log("Fail..");
        }
    }
    

    private IEnumerator WaitForLoading(int productIndex)
    {
        // Waits until the managers and package data needed by PushReward exist, which matters if a
        // purchase is processed during startup.
        yield return new WaitUntil(() => ObtainMaskManager.Instance != null && DataPackage.GetAt(productIndex) != null && NetworkingManager.Instance != null);
        PushReward(productIndex);

    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
    
    private void VerifyIOSPayLoad(string userId, int price, string receipt)
    {
        MadRalvarenRest instance = MadRalvarenRest.Instance;
        instance.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(VerifyIOSPayLoadResult);

        Dictionary<string, object> receiptDic = UnityEngine.Purchasing.MiniJSON.Json.Deserialize(receipt) as Dictionary<string, object>;

        Dictionary<string, object> postDic = new Dictionary<string, object>();
        
        postDic.Add("userId", userId);
        postDic.Add("price", price);        
        // Sends the raw receipt Payload with user id and price for server-side checking.
        postDic.Add("receipt", receiptDic["Payload"]);
        string purchaseData = UnityEngine.Purchasing.MiniJSON.Json.Serialize(postDic);

        instance.post(8, @"verifyiOSPurchase", purchaseData);
    }
    
    private void VerifyIOSPayLoadResult(int id, string resJson)
    {
        MadRalvarenRest instance = MadRalvarenRest.Instance;
        instance.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(VerifyIOSPayLoadResult);

        if (resJson != null && resJson.Length > 0)
        {
            VerifyLoadResponse verifyLoadResponse = JsonUtility.FromJson<VerifyLoadResponse>(resJson);

            Debug.Log(verifyLoadResponse.success + ", " + verifyLoadResponse.detail);
            if (verifyLoadResponse.success)
            {
                // The iOS result carries no product id, so the reward uses buyIndex from when the
                // purchase started.
                this.StartCoroutine(WaitForLoading(buyIndex));
            }
            else
            {
                Debug.Log("Verify Fail..");
            }
        }
        else
        {
            Debug.Log("Fail..");
        }
    }
}
