/*
 * Runs in-app purchases through Unity IAP. It loads the product table from JSON, registers each
 * product with its App Store and Google Play IDs, and buys products in coroutines that show a
 * loading indicator until the result is known. When the store reports a purchase, the receipt is
 * written into two receipt-keyed maps before it is sent to the game server: pending products kept
 * in memory, and log data saved to PlayerPrefs. A server reply removes both entries and saves
 * again. tempReceipt is the shared cursor that ties each reply to its receipt, so receipts are
 * sent one at a time. Receipts left over are sent again by ProcessAbnormalReaction once
 * LoadIncompleteReceipts_InDevice has restored the saved map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;
using SimpleJSON;


public class PurchaseHelper : BaseManager<PurchaseHelper>, IStoreListener {
	/// <summary>
	/// Static, so it is shared by every instance and outlives Init. Only OnInitialized sets it, and
	/// IsInitialized treats the store as ready only when this and the extension provider are both
	/// non-null.
	/// </summary>
	static IStoreController m_StoreController = null;
	static IExtensionProvider m_StoreExtensionProvider;
	static IUnityChannelExtensions m_UnityChannelExtensions;

    const string strProductDataTemplate         =   "IN_APP_PURCHASE";
    const string Purchase_Miniloading_key   =   "PURCHASE_MINI_LOADING";
    /// <summary>
    /// Null means no init failure since the last reset. _TryReInitialize clears it and
    /// OnInitializeFailed sets it, which lets the retry loop stop on failure as well as on success.
    /// </summary>
    public static InitializationFailureReason? eRecentInitFailReason;
    public string strReceivedPurchaseKey;
    /// <summary>
    /// Product id of the purchase in progress. It is set in _StartPurchaseProcess and cleared in
    /// _FinishPurchaseProcess, and IsPurchasing reads it.
    /// </summary>
    string _currentPurchasing = string.Empty;
    string strKeyAbnormalReaction           =   "MINILOADING_STR_KEY_ABNORMAL_PURCHASE";
    /// <summary>
    /// True only while _Coroutine_ProcessAbnormalTotal is running its resend stages.
    /// </summary>
    public static bool IsProcessingAbnormal = false;
    /// <summary>
    /// When false, _SendReceiptAction still records and saves the receipt but does not send it. The
    /// user gets the reset popup instead.
    /// </summary>
    public static bool IsPurchaseAvailable = false;
    /// <summary>
    /// Receipt key of the send in flight. _OnSendReceiptComplete and _FinishPurchaseProcess read it
    /// to decide which entries to track and remove, so a second send must not start before the
    /// first reply arrives.
    /// </summary>
    string tempReceipt = string.Empty;
    // 결제 잔류 확인용 영수증 리스트
    Dictionary<string, Product> m_PendingProducts = new Dictionary<string, Product>();
    /// <summary>
    /// Unlike m_PendingProducts, this map is saved to PlayerPrefs after every change, so its
    /// entries survive a restart.
    /// </summary>
    public Dictionary<string, PurchaseLogData> m_IncompletedReceipts = new Dictionary<string, PurchaseLogData>();     // Save to JSON
    
    
    static System.Action<bool> bgi = null;
    protected override eManagerResetType GetResetType() {
        return eManagerResetType.STABLE;
    }

    /// <summary>
    /// Synchronous load of the product table. It throws if the file cannot be loaded and returns
    /// false if the root is not a JSON object. Otherwise it hands the object to
    /// InAppPurchaseInfoDataSet and returns true.
    /// </summary>
    public static bool LoadTemplate() {
        JSONDataStruct temp_jsonData = new JSONDataStruct();
        if( temp_jsonData.LoadJSONFile( strProductDataTemplate ) == false )
        {
            throw new System.Exception( "IN_APP_PURCHASE load failed" );
        }
                
        JSONObject jObject = temp_jsonData.RootNode as JSONObject;
        if( jObject == null ) return false;

        InAppPurchaseInfoDataSet.PrepareMarketDataSet( jObject );
        return true;
    }
    
    
	/// <summary>
	/// Asynchronous variant that reads the same table from the "setting_data" bundle. The bundle is
	/// unloaded right after the asset is taken. Empty text leaves rootNode null, and null is still
	/// passed to PrepareMarketDataSet. The parsed node is disposed afterwards.
	/// </summary>
	public static IEnumerator PrepareInitDataSet(){
        AssetBundleLoadAssetOperation requestProductPropAssetOP  =   AssetBundleManager.LoadAssetAsync("setting_data", strProductDataTemplate, typeof(TextAsset));
        if( requestProductPropAssetOP == null ) yield break;       
        
        yield return requestProductPropAssetOP;
        
        TextAsset textAsset =   requestProductPropAssetOP.GetAsset<TextAsset>();
        AssetBundleManager.UnloadAssetBundle( "setting_data" );
        
        if( textAsset == null ) yield break;
        
        string strText  =   textAsset.text;
        string strName  =   textAsset.name;
        
        JSONNode rootNode   =   null;
        if( !string.IsNullOrEmpty( strText ) ){
            rootNode    =   JSON.Parse( strText );
        }
        
        InAppPurchaseInfoDataSet.PrepareMarketDataSet( rootNode );
        
        if( rootNode != null )
            rootNode.Dispose();
		
	}

    /// <summary>
    /// Resets the per-session purchase state. The static store controller is kept, so store
    /// initialization only starts again when no controller exists yet.
    /// </summary>
    public override void Init() {

        base.Init();

        _currentPurchasing = string.Empty;
        tempReceipt = string.Empty;

        if ( m_PendingProducts == null )
        {
            m_PendingProducts = new Dictionary<string, Product>();
        }

        m_PendingProducts.Clear();

        if ( m_StoreController == null ) {
 			InitializePurchasing();
 		}
    }

    /// <summary>
    /// Compares the shop template keys with the products the controller already knows and asks the
    /// store for the rest as consumables. For example, with template keys A, B and C and only A
    /// known, B and C are fetched. Empty keys are logged and skipped. Both result callbacks only
    /// log.
    /// </summary>
    public static void FetchAdditionalProducts()
    {
        Debug.ForceLogError("Start Fetching additional products..");

        if ( m_StoreController == null ) {
            Debug.ForceLogError("m_StoreController is null, maybe PurchaseHelper not initialized yet");
            return;
        }

        ProductType productType = ProductType.Consumable;
        HashSet<ProductDefinition> _fetchProducts = new HashSet<ProductDefinition>();
        foreach (var item in InAppPurchaseInfoDataSet.ProductShopTemplateData)
        {
            string productKey = item.Key;
            Product outProduct = m_StoreController.products.WithID(productKey);

            if (outProduct == null)
            {
                if (!string.IsNullOrEmpty(productKey))
                {
                    _fetchProducts.Add(new ProductDefinition(productKey, productType));
                    Debug.ForceLogError(string.Format("Product Key {0} has added as {1}", productKey, productType));
                }
                else
                {
                    Debug.ForceLogError(string.Format("Product Key {0} is empty key", productKey, productType));
                }
            }
        }

        if( _fetchProducts.Count > 0 )
        {
            m_StoreController.FetchAdditionalProducts(_fetchProducts, BaseManager<PurchaseHelper>.Instance.OnProductsFetched, BaseManager<PurchaseHelper>.Instance.OnProductFetchFailed);
        }
        else
        {
            Debug.ForceLogError("no additional product data, quit fetching new products");
        }
    }
    void InitializePurchasing() {
        if ( IsInitialized() )
        {
            return;
        }

        // Each ProductMarketID entry with a non-empty key and a non-null value is registered as a
        // consumable. Its iOS id is mapped to AppleAppStore and its Android id to GooglePlay.
        // UnityPurchasing answers later through OnInitialized or OnInitializeFailed.
        ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance( UnityEngine.Purchasing.StandardPurchasingModule.Instance() );

        ProductType productType = ProductType.Consumable;
        foreach (var item in InAppPurchaseInfoDataSet.ProductMarketID) 
        {
            if ( !string.IsNullOrEmpty( item.Key ) )
            {
                if ( item.Value == null )
                {
                    continue;
                }

                IDs storeIds = new IDs();
                storeIds.Add( item.Value.iOSproduct, new string[] { "AppleAppStore" } );
                storeIds.Add( item.Value.aOSproduct, new string[] { "GooglePlay" } );
                configurationBuilder.AddProduct( item.Key, productType, storeIds );
            }
        }

        UnityPurchasing.Initialize(this, configurationBuilder);
    }

    /// <summary>
    /// Clears the last failure reason first, so the loop below waits for a fresh answer. It then
    /// yields once per frame until one of the two init callbacks fires.
    /// </summary>
    public IEnumerator _TryReInitialize() {
        eRecentInitFailReason = null;
        InitializePurchasing();
        while ( BaseManager<PurchaseHelper>.Instance.IsInitialized() == false && eRecentInitFailReason == null ) {
            yield return null;
        }
    }

    public bool IsInitialized() {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    /// <summary>
    /// Returns an empty string when the store is not initialized or the id is unknown, so callers
    /// cannot tell these cases apart from the result.
    /// </summary>
    public string GetProductPriceString(string productId) {
        if ( IsInitialized() ) {
            Product product = m_StoreController.products.WithID(productId);
            if( product == null )
            {
                Debug.ForceLogError("111111111111111111111111111111111111111111111111111111111 : " + productId );
                return string.Empty;
            }
            return product.metadata.localizedPriceString;
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Only starts the store purchase and ends at once. The outcome arrives later through
    /// ProcessPurchase or OnPurchaseFailed, and either path clears the loading state. An
    /// unavailable product or a thrown exception is finished as a failure right here.
    /// </summary>
    IEnumerator _PurchaseWhenInitialized( string productId ) {
        try {
            Product product = m_StoreController.products.WithID(productId);
            if ( product != null && product.availableToPurchase ) {
                Debug.ForceLogError(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product, "SamplePayload");            //developer payload는 영수증에 기입되는 string변수입니다. primaryKey역할 하지 않도록 합시다.
                yield break;
            }
            else {
                Debug.ForceLogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                _FinishPurchaseProcess(false);
            }
        } catch (System.Exception e) {
            Debug.ForceLogError("BuyProductID: FAIL. Exception during purchase. " + e);
            _FinishPurchaseProcess(false);
        }
    }

    /// <summary>
    /// The loading indicator is shown before the init check, so every path below must end in
    /// _FinishPurchaseProcess. The init-failure branch does this only when the volatile popup runs
    /// its callback.
    /// </summary>
    IEnumerator _BuyProductID(string productId) {
        _StartPurchaseProcess(productId);

        if (IsInitialized()) {
            yield return _PurchaseWhenInitialized(productId);
        }
        else {
            Debug.ForceLogError("BuyProductID FAIL. Not initialized.");
            yield return _TryReInitialize();
            
            if ( eRecentInitFailReason != null )
            {
                Debug.ForceLogError( "Recent PurchaseHelper Init Failed" );
                BaseManager<UIManager>.Instance.ShowVolatilePopup( HavanaString.GetCommonString( eHavanaStringKey.STRING_PURCHASE_MODULE_INIT_FAILED ), () => { _FinishPurchaseProcess(false); } );
                yield break;
            }
            // Reached only when the retry ended in success, because a failure reason breaks out
            // above.
            yield return _PurchaseWhenInitialized(productId);
        }
    }

    public void BuyProductID(string productId)
    {
        StartCoroutine(_BuyProductID(productId));
    }

    /// <summary>
    /// Reports Complete to the store at once, before the server has confirmed delivery. From here
    /// on, delivery depends on the receipt saved by _SendReceiptAction.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.ForceLogError("Purchase Receipt : " + args.purchasedProduct.receipt);

        _SendReceiptAction(args);
        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// Waits frame by frame for initialization. On Apple platforms it then restores transactions
    /// and waits for the restore callback; restored purchases come back through ProcessPurchase. On
    /// other platforms it ends at once.
    /// </summary>
    public IEnumerator CheckPurchaseRestored()
    {
        while (!IsInitialized()) {
            yield return null;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.ForceLogError("RestorePurchases started ...");
            var isRestoreFinished = false;

            // Fetch the Apple store-specific subsystem, and call RestoreTransactions.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then
                // no purchases are available to be restored.
                Debug.ForceLogError("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                isRestoreFinished = true;
                
            });
            
            while( !isRestoreFinished ){
                yield return null;
            }
        }
        else {
            yield break;
        }

    }

    /// <summary>
    /// Same restore request as CheckPurchaseRestored, but it does not wait for initialization or
    /// for the callback.
    /// </summary>
    public void NotUsingRestorePurchases() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.ForceLogError("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem, and call RestoreTransactions.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then
                // no purchases are available to be restored.
                Debug.ForceLogError("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else {
            Debug.ForceLogError("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

    }

    /// <summary>
    /// Setting both fields makes IsInitialized true, which releases the waits in _TryReInitialize
    /// and CheckPurchaseRestored.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.ForceLogError("OnInitialized: PASS");
        
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Storing the reason ends the _TryReInitialize loop and makes _BuyProductID show the
    /// init-failed popup.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.ForceLogError("OnInitializeFailed InitializationFailureReason:" + error);
        eRecentInitFailReason = error;
    }

    /// <summary>
    /// Called when additional product fetch is complete.
    /// </summary>
    public void OnProductsFetched()
    {
        Debug.ForceLogError("OnProductsFetched: PASS");
    }

    /// <summary>
    /// Called when additional product fetch fails.
    /// </summary>
    public void OnProductFetchFailed(InitializationFailureReason error)
    {
        Debug.ForceLogError("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Works on a copy because every reply runs _FinishPurchaseProcess, which removes entries from
    /// m_PendingProducts during the loop. For each entry it sets tempReceipt, so the reply clears
    /// the right entry. It then builds log data from the product metadata and waits for the reply
    /// before sending the next one.
    /// </summary>
    IEnumerator _Coroutine_ProcessAbnormalReaction()
    {
        // 영수증만 처리되어 안전함 판정 패킷이 보내지고, 실제 유저는 보유 수량을 못받은 경우,
        // 두번 결제가 날아가노 이를 체크할 아무 방법이 없기 때문에, 아래 부분의 코드가 필요하다.
        // 하지만 이런 예외조건이 한번인지 여러번인지는 미지수라, 검증이 필요할 수 있다.
        Dictionary<string, Product> _tempDict = new Dictionary<string, Product>();
        foreach (var item in m_PendingProducts)
        {
            _tempDict[item.Key] = item.Value;
        }

        foreach (KeyValuePair<string, Product> kvPair in _tempDict)
        {
            Product targetProduct = kvPair.Value;
            bool responseWaiter = true;

            tempReceipt = kvPair.Key;
            PurchaseLogData _logData = new PurchaseLogData();
            // localizedPrice is a decimal and is converted to double for the log data.
            double price = System.Convert.ToDouble(targetProduct.metadata.localizedPrice);
            string currency = targetProduct.metadata.isoCurrencyCode;
            string countryname = BaseManager<PublisherManager>.Instance.GetCountryCode();
            string OsName =  BaseManager<PublisherManager>.Instance.GetOsName();
            _logData.SetData(currency, price, countryname, OsName);

            BaseManager<NetworkManager>.Instance.SendInAppPurchaseReceipt(tempReceipt, _logData, (recvBody) =>
            {
                _OnSendReceiptComplete(recvBody);
                responseWaiter = false;
            }
            );

            // Waiting here keeps the next iteration from overwriting tempReceipt while this reply
            // is outstanding.
            while (responseWaiter == true)
            {
                yield return null;
            }
        }
    }
    public void ProcessAbnormalReaction(System.Action delayProcess)
    {
        StartCoroutine(_Coroutine_ProcessAbnormalTotal(delayProcess));
    }

    /// <summary>
    /// Runs the in-memory pending stage first and the saved-receipt stage second. A receipt
    /// answered in the first stage is also removed from m_IncompletedReceipts, so the second stage
    /// only sends receipts with no pending product, such as ones loaded after a restart.
    /// delayProcess runs after both stages finish.
    /// </summary>
    IEnumerator _Coroutine_ProcessAbnormalTotal(System.Action delayProcess)
    {
        IsProcessingAbnormal = true;

        BaseManager<MiniLoadingManager>.Instance.Show_Object_MiniLoading(strKeyAbnormalReaction);

        if (m_PendingProducts.Count > 0)
        {
            yield return _Coroutine_ProcessAbnormalReaction();
        }

        if (m_IncompletedReceipts.Count > 0)
        {
            yield return ProcessIncompleteReceipts_InDevice();
        }

        BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyAbnormalReaction);
        if (delayProcess != null)
        {
            delayProcess();
        }

        IsProcessingAbnormal = false;
    }

    IEnumerator ProcessIncompleteReceipts_InDevice()
    {
        //m_IncompletedReceipts는 n번 무한히 딕셔너리에 추가 가능하기 때문에, 반복자를 사용한 딕셔너리 접근 자체가 있으면 안된다.
        //(콜백 한번 왔다갔다 하자마자 리스트에 추가되니까 "There is no Incomplete Receipts" 이런 상황도 존재)
        //잠시 복제한 딕셔너리에서 이런식으로 하나씩 이벤트를 보낸 뒤 서버로부터 이벤트가 도착한 (콜백이 불린) 지점이 곧 다음 이벤트 발생 지점이 되어야 한다.

        //처음에 복제할 때 외부 이벤트 (업뎃, 미지급 보상 발생 등등으로 인해 pending된 이벤트에 의한 서버주소 불가형태로 오염)
        Dictionary<string, PurchaseLogData> _CopyDict = new Dictionary<string, PurchaseLogData>();
        // Each value is copied through a JSON round trip, so the copy is not touched by changes
        // made to the live map during the sends. Null values are skipped.
        foreach (var item in m_IncompletedReceipts)
        {
            if (item.Value == null) { continue; }
            PurchaseLogData _logData = new PurchaseLogData();
            _logData.Parse(item.Value.ToJsonNode());

            _CopyDict[item.Key] = _logData;
        }

        //돌면서 데이터 주고 보낸다. 만약 결과가 어떤 이유에서든 실패하였다면 재시도 혹은 exception이 필요할 수 있다.
        if(m_IncompletedReceipts != null)
        {
            foreach(KeyValuePair<string, PurchaseLogData> kvPair in _CopyDict)
            {
                tempReceipt = kvPair.Key;
                PurchaseLogData logData = kvPair.Value;
                bool responseWaiter = true;
                // Pending때처럼 수행
                BaseManager<NetworkManager>.Instance.SendInAppPurchaseReceipt(kvPair.Key, logData, (recvBody) => {
                    _OnSendReceiptComplete(recvBody);
                    responseWaiter = false;
                }
                );

                while (responseWaiter == true)
                {
                    yield return null;

                    // If the game server connection drops while waiting, the whole stage ends.
                    // Unsent receipts stay in the saved map for the next run.
                    if ( BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER) == false )
                    {
                        yield break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the map from PlayerPrefs. A missing, empty or non-object string leaves the map
    /// empty. Keys are the receipt strings and values are parsed back into PurchaseLogData.
    /// </summary>
    public void LoadIncompleteReceipts_InDevice()
    {

        if( m_IncompletedReceipts == null  )
        {
            m_IncompletedReceipts = new Dictionary<string, PurchaseLogData>();
        }
        m_IncompletedReceipts.Clear();


        // Same key that SaveIncompleteReceipts_InDevice writes.
        string strJSONText = PlayerPrefs.GetString("HAVANA_INCOMPLETE_RECEIPT");

        JSONObject jsonData = JSON.Parse(strJSONText) as JSONObject;
        if (jsonData == null)
        {
            return;
        }

        foreach (KeyValuePair<string, JSONNode> item in jsonData)
        {
            var loadData = new PurchaseLogData();
            loadData.Parse(item.Value);
            m_IncompletedReceipts[item.Key] = loadData;
        }
    }

    /// <summary>
    /// Writes the whole map as one JSON object. It is called after every addition and removal, so
    /// the stored copy matches memory.
    /// </summary>
    public void SaveIncompleteReceipts_InDevice()
    {
        //JSONType타입 Dictionary로 저장되도록(조건문으로도 체크해야 할 수도 있음.)
        JSONObject dictData = JSONDataStruct.MakeDictionary();

        if(m_IncompletedReceipts != null)
        {
            foreach(var item in m_IncompletedReceipts)
            {
                dictData[item.Key] = item.Value.ToJsonNode();
            }
        }

        //string to SaveFile, This data will be parsed when LoadIncompleteReceipts_InDevice() is called;
        string jsonString = dictData.ToString();
        PlayerPrefs.SetString("HAVANA_INCOMPLETE_RECEIPT", jsonString);
    }

    void _ShowResetPopup()
    {
        BaseManager<UIManager>.Instance.ShowMessageBox_OK(HavanaString.GetCommonString(eHavanaStringKey.STRING_PURCHASE_ERROR_TITLE), HavanaString.GetCommonString(eHavanaStringKey.STRING_PURCHASE_ERROR_TOOLTIP),
      BaseManager<NetworkManager>.Instance, "ResetClient", false);
    }

    /// <summary>
    /// Both maps are filled and the save happens before any network call. If the send never
    /// completes, the receipt can still be recovered from the device. When purchases are disabled,
    /// the entries are kept for recovery and only the loading indicator and reset popup are shown.
    /// </summary>
    void _SendReceiptAction( PurchaseEventArgs args )
    {
        tempReceipt = args.purchasedProduct.receipt;
        Debug.ForceLogError("receipt string : " + tempReceipt);

        PurchaseLogData _logData = new PurchaseLogData();
        double price = System.Convert.ToDouble(args.purchasedProduct.metadata.localizedPrice);
        string currency = args.purchasedProduct.metadata.isoCurrencyCode;
        string countryname = BaseManager<PublisherManager>.Instance.GetCountryCode();
        string OsName =  BaseManager<PublisherManager>.Instance.GetOsName();
        _logData.SetData(currency, price, countryname, OsName);

        //영수증 데이타 따로 저장하기로함
        m_PendingProducts[tempReceipt] = args.purchasedProduct;
        m_IncompletedReceipts[tempReceipt] = _logData;
        SaveIncompleteReceipts_InDevice();    //이건 예외처리에 쓰일 수 있으니 반드시 2개 존재한다.

        if (IsPurchaseAvailable == false)
        {
            BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, Purchase_Miniloading_key);
            _ShowResetPopup();
            return;
        }
        BaseManager<NetworkManager>.Instance.SendInAppPurchaseReceipt(tempReceipt, _logData, _OnSendReceiptComplete);
    }

    /// <summary>
    /// No receipt exists on this path, so nothing is added to the maps. The purchase just ends as a
    /// failure.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.ForceLogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        _FinishPurchaseProcess(false);
    }

    
    /// <summary>
    /// The reply body is not inspected: every callback ends the purchase as a success. The tracking
    /// call fires only when a pending product exists for tempReceipt, so receipts restored after a
    /// restart, which have no product, are not tracked.
    /// </summary>
    void _OnSendReceiptComplete( object objectData )
    {
        if( string.IsNullOrEmpty( tempReceipt ) == false && m_PendingProducts.ContainsKey(tempReceipt))
        {
            Product product =  m_PendingProducts[tempReceipt];
            if(product != null)
            { 
                string currency = product.metadata.isoCurrencyCode;
                string price = product.metadata.localizedPrice.ToString();
                string storeSpecificId = product.definition.storeSpecificId;
                AppsFlyerInit.TrackInAppPurchase(currency, storeSpecificId, price);
            }
        }

        _FinishPurchaseProcess(true);
    }

    /// <summary>
    /// Shows the loading indicator under Purchase_Miniloading_key and records the product id.
    /// _FinishPurchaseProcess later closes that indicator under the same key.
    /// </summary>
    void _StartPurchaseProcess(string productId) {
        BaseManager<MiniLoadingManager>.Instance.Show_Object_MiniLoading(Purchase_Miniloading_key);
        _currentPurchasing = productId;
    }
    /// <summary>
    /// Always clears the in-progress id and closes the loading indicator. On failure it shows the
    /// purchase-failed popup and leaves both maps as they are, so the receipt can be sent again
    /// later. On success it removes tempReceipt's entries and saves.
    /// </summary>
    void _FinishPurchaseProcess(bool isSuccess) {
        _currentPurchasing = string.Empty;
        BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, Purchase_Miniloading_key);
        if (isSuccess == false)
        {
            BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_FAILED, null, null, null);
        }

        if (isSuccess && tempReceipt != null)
        {
            bool b1 = false;
            bool b2 = false;
            // 결제 완료건은 모든 정보를 삭제한다.
            if (m_PendingProducts.ContainsKey(tempReceipt))
            {
                b1 = m_PendingProducts.Remove(tempReceipt);
            }


            if (m_IncompletedReceipts.ContainsKey(tempReceipt))
            {
                b2 = m_IncompletedReceipts.Remove(tempReceipt);
            }

            SaveIncompleteReceipts_InDevice();
        }
        tempReceipt = string.Empty; //못끊은 이벤트에서 중복으로 oncomplete가 한번더 날아갈경우, pendingreceipt에 사실 아직 있어서 지워졌을때 처리가 한번 또 날아갈 수 있는 예외상황을 방지


        // 여러개의 pending trasaction이 있을 수 있음으로(백업받아온 재화, 인앱결제 등등), 모든 pending에 대한 예외처리 이벤트가 끝나는 시점에, 보관된 이벤트를 활성화 시켜야 한다.
        if (m_PendingProducts.Count <= 0 && isSuccess)
        {
            // Runs only after a success that leaves no pending products. If two receipts are
            // pending, the first reply leaves one behind and does not release intercepted
            // callbacks; the second one does.
            BaseManager<NetworkManager>.Instance.ActivateInterceptedCallback();
        }
    }

    /// <summary>
    /// Asks Apple for a fresh app receipt and waits until the success or failure callback fires, or
    /// for about 10 seconds of unscaled time. For example, starting at 3.0 s it stops on the first
    /// frame after 13.0 s. Unscaled time keeps a time scale of zero from stretching the wait.
    /// </summary>
    IEnumerator AppleRefreshReceipt() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.ForceLogError("Refresh Purchases started ...");

            // Fetch the Apple store-specific subsystem, and call RefreshAppReceipt.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            if (apple != null) {
                var isRefreshFinished = false;
                float expireTime = Time.unscaledTime + 10f;

                apple.RefreshAppReceipt((receipt_data) => {
                    Debug.ForceLogError( " Last Receipt :: \n " + receipt_data);
                    isRefreshFinished = true;
                },
                () => {
                    Debug.ForceLogError(" RefreshAppReceipt failed.");
                    isRefreshFinished = true;
                });

                while( !isRefreshFinished)
                {
                    if( Time.unscaledTime > expireTime )
                    {
                        break;
                    }
                    yield return null;
                }
            }
        }
        else {
            yield break;
        }
    }
	/// <summary>
	/// True from _StartPurchaseProcess until _FinishPurchaseProcess clears the product id.
	/// </summary>
	public bool IsPurchasing()
	{
		return string.IsNullOrEmpty(_currentPurchasing) == false;
	}
}
